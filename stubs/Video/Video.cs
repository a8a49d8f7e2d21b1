// Stand-in for Microsoft.Xna.Framework.Media.Video (MonoGame DesktopGL throws NotImplementedException for video).
// A blank video: only the size and duration that MGCB's VideoProcessor wrote into the .xnb (see VideoReader).
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    public sealed class Video
    {
        public Video(GraphicsDevice graphicsDevice, int width, int height, TimeSpan duration)
        {
            GraphicsDevice = graphicsDevice;
            Width = width;
            Height = height;
            Duration = duration;
        }

        // The device VideoPlayer.GetTexture makes the blank frame on
        internal GraphicsDevice GraphicsDevice { get; }

        public int Width { get; }

        public int Height { get; }

        public TimeSpan Duration { get; }
    }
}
