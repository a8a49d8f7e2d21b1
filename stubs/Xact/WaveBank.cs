// Stand-in for XNA's XACT Microsoft.Xna.Framework.Audio.WaveBank, replacing MonoGame's, which would
// read a real .xwb file that only Microsoft's Windows XACT tool can author. Silent: no file is read.
namespace Microsoft.Xna.Framework.Audio
{
    public class WaveBank
    {
        public WaveBank(AudioEngine engine, string file)
        {
        }
    }
}
