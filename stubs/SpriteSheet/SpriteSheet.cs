// Stand-in for SpriteSheetRuntime.SpriteSheet from XNA's Sprite Sheet sample (the sample's runtime is not on NuGet).
// A texture holding named frames; the placeholder sheets in src/Content are read by SpriteSheetReader.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SpriteSheetRuntime
{
    public class SpriteSheet
    {
        Texture2D texture;

        // Frame rectangles in the texture, by frame index
        List<Rectangle> rectangles;

        // Frame index by frame name
        Dictionary<string, int> indices;

        public SpriteSheet(Texture2D texture, List<Rectangle> rectangles, Dictionary<string, int> indices)
        {
            this.texture = texture;
            this.rectangles = rectangles;
            this.indices = indices;
        }

        public Texture2D Texture
        {
            get { return texture; }
        }

        public Rectangle SourceRectangle(int index)
        {
            return rectangles[index];
        }

        // An unknown name throws KeyNotFoundException
        public int GetIndex(string name)
        {
            return indices[name];
        }
    }
}
