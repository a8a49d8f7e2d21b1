// Stand-in for XNA's XACT Microsoft.Xna.Framework.Audio.Cue, replacing MonoGame's.
// A silent cue of no length: once played it has already played to its end.
using System;

namespace Microsoft.Xna.Framework.Audio
{
    public class Cue : IDisposable
    {
        // a new cue is prepared: neither playing nor stopped
        private bool playing;
        private bool paused;
        private bool stopped;

        internal Cue(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public bool IsPlaying
        {
            get { return playing; }
        }

        public bool IsPaused
        {
            get { return paused; }
        }

        public bool IsStopped
        {
            get { return stopped; }
        }

        public void Play()
        {
            // nothing to hear: it ends as soon as it starts
            Finish();
        }

        public void Pause()
        {
            // only a playing cue can be paused
            if (playing)
            {
                playing = false;
                paused = true;
            }
        }

        public void Resume()
        {
            // what was left of a paused cue plays out at once
            if (paused)
            {
                Finish();
            }
        }

        public void Stop(AudioStopOptions options)
        {
            Finish();
        }

        public void Dispose()
        {
            Finish();
        }

        private void Finish()
        {
            playing = false;
            paused = false;
            stopped = true;
        }
    }
}
