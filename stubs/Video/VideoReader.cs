// Stand-in for MonoGame's Microsoft.Xna.Framework.Content.VideoReader: reads the .xnb that MGCB's VideoProcessor
// writes into the stand-in Video. VideoPlayer registers it for the reader name in that .xnb.
// The .xnb holds six objects: file name (string), duration in milliseconds (int), width (int), height (int),
// frames per second (float) and soundtrack type (int); the stand-in keeps the size and the duration.
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework.Content
{
    internal class VideoReader : ContentTypeReader<Video>
    {
        protected override Video Read(ContentReader input, Video existingInstance)
        {
            input.ReadObject<string>();
            int durationMilliseconds = input.ReadObject<int>();
            int width = input.ReadObject<int>();
            int height = input.ReadObject<int>();
            input.ReadObject<float>();
            input.ReadObject<int>();

            IGraphicsDeviceService graphics = (IGraphicsDeviceService)input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService));

            return new Video(graphics.GraphicsDevice, width, height, TimeSpan.FromMilliseconds(durationMilliseconds));
        }
    }
}
