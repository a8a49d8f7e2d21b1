using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RocketXNA
{
    /// <summary>
    /// One layer of the star field: a texture tiled over the whole screen that
    /// scrolls vertically or horizontally and wraps around.
    /// </summary>
    public class ScrollingBackground
    {
        #region Fields
        public Texture2D texture;

        //how far the tiles have scrolled, in pixels (kept within one texture size)
        public Vector2 offset;

        //size of the screen the tiles have to cover
        public int screenWidth;
        public int screenHeight;

        //length of the warp's transition (RocketXNA.bgTransitionTimer runs from 0 to 1.5)
        const float transitionLength = 1.5f;
        #endregion

        /// <summary>
        /// Gives the layer its texture and measures the screen it has to cover.
        /// The scroll position is kept, so re-loading a layer does not make it jump.
        /// </summary>
        public void Load(GraphicsDevice device, Texture2D backgroundTexture)
        {
            texture = backgroundTexture;
            screenWidth = device.Viewport.Width;
            screenHeight = device.Viewport.Height;

            offset.X %= texture.Width;
            offset.Y %= texture.Height;
        }

        #region Update
        /// <summary>
        /// Scrolls the layer sideways by the given number of pixels (positive moves it right).
        /// </summary>
        public void UpdateX(float amount)
        {
            offset.X = (offset.X + amount) % texture.Width;
        }

        /// <summary>
        /// Scrolls the layer vertically by the given number of pixels (positive moves it down).
        /// </summary>
        public void UpdateY(float amount)
        {
            offset.Y = (offset.Y + amount) % texture.Height;
        }
        #endregion

        #region Draw
        /// <summary>
        /// Tiles the texture over the screen at the current scroll position.
        /// Called inside a begun SpriteBatch. transition is the warp's transition timer:
        /// 0 outside of a warp (drawn at full strength), during a warp the layer fades in
        /// as the timer runs up to 1.5.
        /// </summary>
        public void Draw(SpriteBatch batch, float transition)
        {
            //RocketXNA.Draw's GetControllingPlayer screen can come before Update has loaded
            //the layers: Controls leaves the splash screen while the window is not active,
            //but Update's state switch (which loads them) only runs while it is
            if (texture == null)
                return;

            float strength = 1f;
            if (transition > 0)
            {
                strength = MathHelper.Clamp(transition / transitionLength, 0f, 1f);
            }
            Color tint = Color.White * strength;

            //first tile starts at or left of / above the screen's corner
            float startX = offset.X % texture.Width;
            if (startX > 0)
                startX -= texture.Width;
            float startY = offset.Y % texture.Height;
            if (startY > 0)
                startY -= texture.Height;

            for (float y = startY; y < screenHeight; y += texture.Height)
            {
                for (float x = startX; x < screenWidth; x += texture.Width)
                {
                    batch.Draw(texture, new Vector2(x, y), tint);
                }
            }
        }
        #endregion
    }
}
