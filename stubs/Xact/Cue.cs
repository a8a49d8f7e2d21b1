// Stand-in for XNA's XACT Microsoft.Xna.Framework.Audio.Cue, replacing MonoGame's.
// A silent cue of no length: it has always played to its end (SoundLIB plays each cue as soon as it gets it).
namespace Microsoft.Xna.Framework.Audio
{
    public class Cue
    {
        private string name;

        internal Cue(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }

        public bool IsPlaying
        {
            get { return false; }
        }

        public bool IsPaused
        {
            get { return false; }
        }

        public bool IsStopped
        {
            get { return true; }
        }

        // nothing to hear: playing, pausing, resuming, stopping and disposing change nothing
        public void Play()
        {
        }

        public void Pause()
        {
        }

        public void Resume()
        {
        }

        public void Stop(AudioStopOptions options)
        {
        }

        public void Dispose()
        {
        }
    }
}
