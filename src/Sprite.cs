using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using SpriteSheetRuntime;

namespace RocketXNA
{
    /// <summary>
    /// A loaded texture with the pixel data used by the pixel collisions
    /// </summary>
    public class Sprite
    {
        public Texture2D texture;
        public Color[] textureData;
        public Vector2 origin;
        public SpriteSheet spriteSheet;

        public Sprite(string name, ContentManager content)
        {
            texture = content.Load<Texture2D>(name);

            //keep the pixels for the collision checks
            textureData = new Color[texture.Width * texture.Height];
            texture.GetData(textureData);

            //rotate and scale around the centre unless a caller sets it
            origin = new Vector2(texture.Width / 2, texture.Height / 2);
        }
    }
}
