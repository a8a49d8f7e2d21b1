using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RocketXNA
{
    /// <summary>
    /// A bar on the HUD filled to a percentage (the player's health, or the special
    /// weapon's energy). Drawn as a component, so on top of the game's own Draw.
    /// </summary>
    public class Healthbar : DrawableGameComponent
    {
        #region Fields
        //only drawn while active (during play)
        public bool mActive;

        //how full the bar is, in percent (0..100)
        public int mCurrentHealth = 100;

        //top left corner and size, in pixels
        public Vector2 position;
        public int width;
        public int height;

        //colour of the filled part, and of the empty part behind it
        public Color colorPositive = Color.Red;
        public Color colorBackground = new Color(30, 30, 30);

        SpriteBatch spriteBatch;
        Texture2D pixel;
        #endregion

        public Healthbar(Game game)
            : base(game)
        {
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            //a single white pixel, stretched and tinted to draw the bar
            pixel = new Texture2D(GraphicsDevice, 1, 1);
            pixel.SetData(new Color[] { Color.White });

            base.LoadContent();
        }

        public override void Draw(GameTime gameTime)
        {
            if (mActive)
            {
                int filled = (int)(width * (MathHelper.Clamp(mCurrentHealth, 0, 100) / 100f));

                spriteBatch.Begin();

                //empty bar
                spriteBatch.Draw(pixel, new Rectangle((int)position.X, (int)position.Y, width, height), colorBackground);

                //filled part
                spriteBatch.Draw(pixel, new Rectangle((int)position.X, (int)position.Y, filled, height), colorPositive);

                spriteBatch.End();
            }

            base.Draw(gameTime);
        }
    }
}
