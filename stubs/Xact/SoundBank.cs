// Stand-in for XNA's XACT Microsoft.Xna.Framework.Audio.SoundBank, replacing MonoGame's, which would
// read a real .xsb file that only Microsoft's Windows XACT tool can author. Silent: no file is read,
// and every cue it hands out is a silent one.
namespace Microsoft.Xna.Framework.Audio
{
    public class SoundBank
    {
        public SoundBank(AudioEngine engine, string file)
        {
        }

        public Cue GetCue(string name)
        {
            return new Cue(name);
        }
    }
}
