// Stand-in for Microsoft.Xna.Framework.Media.VideoPlayer (MonoGame DesktopGL throws NotImplementedException for it).
// It "plays" a blank video: State is Playing until the video's Duration has passed, then Stopped; the frame is black.
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    public sealed class VideoPlayer
    {
        public VideoPlayer()
        {
            // MGCB's VideoProcessor names MonoGame's reader in the .xnb; let the stand-in's reader take it
            // (registered per game: MonoGame clears the type creators when a game is disposed)
            ContentTypeReaderManager.AddTypeCreator("Microsoft.Xna.Framework.Content.VideoReader", () => new VideoReader());
        }

        Video video;

        // Time since Play; not running when stopped
        Stopwatch playTime = new Stopwatch();

        // The black frame, made for the video it is sized for
        Texture2D frame;
        Video frameVideo;

        // Kept only: the blank video has no sound
        public float Volume { get; set; }

        public MediaState State
        {
            get
            {
                if (video == null || !playTime.IsRunning || playTime.Elapsed >= video.Duration)
                {
                    return MediaState.Stopped;
                }
                return MediaState.Playing;
            }
        }

        public void Play(Video video)
        {
            this.video = video;
            playTime.Restart();
        }

        public void Stop()
        {
            playTime.Reset();
        }

        public Texture2D GetTexture()
        {
            if (video == null)
            {
                throw new InvalidOperationException("No video has been played.");
            }

            if (frame == null || frameVideo != video)
            {
                // A texture needs at least one pixel each way, even for a video of no size
                int width = Math.Max(1, video.Width);
                int height = Math.Max(1, video.Height);
                Color[] black = new Color[width * height];
                Array.Fill(black, Color.Black);

                frame?.Dispose();
                frame = new Texture2D(video.GraphicsDevice, width, height);
                frame.SetData(black);
                frameVideo = video;
            }
            return frame;
        }
    }
}
