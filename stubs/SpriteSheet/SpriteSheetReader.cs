// Stand-in for the Sprite Sheet sample's SpriteSheetReader (a ContentTypeReader for SpriteSheetRuntime.SpriteSheet).
// It reads the placeholder .xnb sheets in src/Content, which name it "SpriteSheetRuntime.SpriteSheetReader, RocketXNA".
// Layout: the texture (an object read by MonoGame's Texture2DReader), the frame count, then for each frame
// (in index order) its name and its rectangle as four Int32s: x, y, width, height.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SpriteSheetRuntime
{
    public class SpriteSheetReader : ContentTypeReader<SpriteSheet>
    {
        protected override SpriteSheet Read(ContentReader input, SpriteSheet existingInstance)
        {
            Texture2D texture = input.ReadObject<Texture2D>();

            int count = input.ReadInt32();
            List<Rectangle> rectangles = new List<Rectangle>(count);
            Dictionary<string, int> indices = new Dictionary<string, int>(count);

            for (int i = 0; i < count; i++)
            {
                string name = input.ReadString();
                int x = input.ReadInt32();
                int y = input.ReadInt32();
                int width = input.ReadInt32();
                int height = input.ReadInt32();

                indices.Add(name, i);
                rectangles.Add(new Rectangle(x, y, width, height));
            }

            return new SpriteSheet(texture, rectangles, indices);
        }
    }
}
