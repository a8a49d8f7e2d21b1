/*
 * Wraps an XACT audio engine with its wave bank and sound bank. Short effects play through a pool
 * of 200 cue slots, and one background music cue can be started, paused, resumed and reset. Effect
 * cues are created from the sound bank on demand and replaced once stopped. The music cue lives
 * until ResetMusic stops and disposes it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace RocketXNA
{
    public class SoundLIB
    {
        AudioEngine audioEngine;
        WaveBank waveBank;
        SoundBank soundBank;

        private Cue _BackgroundMusic = null;
        /// <summary>
        /// Pool of effect cues; a slot counts as free when it is null or when its cue has stopped.
        /// </summary>
        private Cue[] SoundCue = new Cue[200];

        public SoundLIB(string AudioFile, string WaveBankFile, string SoundBankFile)
        {
            // The engine is created first because both banks are built from it.
            audioEngine = new AudioEngine(AudioFile);
            waveBank = new WaveBank(audioEngine, WaveBankFile);
            soundBank = new SoundBank(audioEngine, SoundBankFile);


        }

        public void PlaySound(string CueName)
        {
            // Takes the first free slot, disposing a stopped cue before replacing it. If all 200
            // slots hold cues that have not stopped, nothing is played.
            for (int X = 0; X < SoundCue.Length; X++)
            {
                if (SoundCue[X] == null)
                {
                    SoundCue[X] = soundBank.GetCue(CueName);
                    SoundCue[X].Play();
                    break;
                }
                else if (SoundCue[X].IsStopped == true)
                {
                    SoundCue[X].Dispose();
                    SoundCue[X] = null;
                    SoundCue[X] = soundBank.GetCue(CueName);
                    SoundCue[X].Play();
                    break;
                }
            }
        }

        public void PlayMusic(string SoundName)
        {
            // Starts a track only when no music cue exists. If a cue exists and is not paused,
            // SoundName is ignored, so ResetMusic has to run before a different track can start.
            if (_BackgroundMusic == null)
            {
                _BackgroundMusic = soundBank.GetCue(SoundName);
                _BackgroundMusic.Play();
            }
            else if (_BackgroundMusic.IsPaused == true)
            {
                _BackgroundMusic.Resume();
            }
        }
        public void PauseMusic()
        {
            if (_BackgroundMusic != null)
            {
                _BackgroundMusic.Pause();
            }
        }

        public void ResumeMusic()
        {
            if (_BackgroundMusic != null && _BackgroundMusic.IsPaused == true)
            {
                _BackgroundMusic.Resume();
            }
        }

        public void ResetMusic()
        {
            if (_BackgroundMusic != null)
            {
                if (_BackgroundMusic.IsPlaying == true)
                {
                    _BackgroundMusic.Stop(AudioStopOptions.Immediate);
                }
                _BackgroundMusic.Dispose();
                _BackgroundMusic = null;
            }
        }

        public bool MusicIsPlaying()
        {
            if (_BackgroundMusic != null)
            {
                return _BackgroundMusic.IsPlaying;
            }
            return false;
        }

        public bool MusicIsPaused()
        {
            if (_BackgroundMusic != null)
            {
                return _BackgroundMusic.IsPaused;
            }
            return false;
        }

        public Cue GetCue(string SoundName)
        {

            return soundBank.GetCue(SoundName);
        }

        public void StopCue(string SoundName)
        {
            // Stops only the first slot whose cue has this name; other copies of the same sound
            // keep playing.
            for (int X = 0; X < SoundCue.Length; X++)
            {
                if (SoundCue[X] != null && SoundCue[X].Name == SoundName)
                {
                    SoundCue[X].Stop(AudioStopOptions.Immediate);
                    break;
                }
            }
        }
    }
}
