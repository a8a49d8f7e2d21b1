/*
 * Holds one wall block's position and the index of its sprite in the shared sprites list.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace RocketXNA
{
    public class Block
    {
        public Vector2 position;
        public int spriteRef;

        public Block()
        {
            position = new Vector2();
            // -1 is not a valid sprites index, so set it before wall collision checks index
            // sprites with it.
            spriteRef = -1;
        }
    }
}
