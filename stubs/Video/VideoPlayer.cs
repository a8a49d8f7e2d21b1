// Stand-in for Microsoft.Xna.Framework.Media.VideoPlayer (MonoGame DesktopGL throws NotImplementedException for it).
// It "plays" a blank video: State is Playing until the video's Duration has passed, then Stopped; the frame is black.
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
            ContentTypeReaderManager.AddTypeCreator("Microsoft.Xna.Framework.Content.VideoReader", NewVideoReader);
        }

        static ContentTypeReader NewVideoReader()
        {
            return new VideoReader();
        }

        Video video;

        // Time since Play; not running when stopped
        Stopwatch playTime = new Stopwatch();

        // The black frame of the video
        Texture2D frame;

        // The blank video has no sound: the volume is accepted and dropped
        public float Volume
        {
            set { }
        }

        public MediaState State
        {
            get
            {
                if (!playTime.IsRunning || playTime.Elapsed >= video.Duration)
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
            if (frame == null)
            {
                Color[] black = new Color[video.Width * video.Height];
                for (int i = 0; i < black.Length; i++)
                {
                    black[i] = Color.Black;
                }

                frame = new Texture2D(video.GraphicsDevice, video.Width, video.Height);
                frame.SetData(black);
            }
            return frame;
        }
    }
}
