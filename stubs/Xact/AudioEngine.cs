// Stand-in for XNA's XACT Microsoft.Xna.Framework.Audio.AudioEngine, replacing MonoGame's, which would
// read a real .xgs file that only Microsoft's Windows XACT tool can author. Silent: no file is read.
namespace Microsoft.Xna.Framework.Audio
{
    public class AudioEngine
    {
        public AudioEngine(string settingsFile)
        {
        }
    }
}
