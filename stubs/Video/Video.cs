// Stand-in for Microsoft.Xna.Framework.Media.Video (MonoGame DesktopGL throws NotImplementedException for video).
// A blank video: only the size and duration that MGCB's VideoProcessor wrote into the .xnb (see VideoReader).
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    public sealed class Video
    {
        // The device VideoPlayer.GetTexture makes the blank frame on
        internal GraphicsDevice GraphicsDevice;

        int width;
        int height;
        TimeSpan duration;

        public Video(GraphicsDevice graphicsDevice, int width, int height, TimeSpan duration)
        {
            GraphicsDevice = graphicsDevice;
            this.width = width;
            this.height = height;
            this.duration = duration;
        }

        public int Width
        {
            get { return width; }
        }

        public int Height
        {
            get { return height; }
        }

        public TimeSpan Duration
        {
            get { return duration; }
        }
    }
}
