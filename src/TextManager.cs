using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RocketXNA
{
    /// <summary>
    /// Draws the lines of the high-score screen (see RocketXNA.Rebuild) over the screen's
    /// backdrop, scrolled by RocketXNA.offsetY. The newest manager is TextManager.Global.
    /// </summary>
    public class TextManager : DrawableGameComponent
    {
        #region Fields
        public static TextManager Global;

        public List<Text> texts = new List<Text>();

        SpriteBatch spriteBatch;
        #endregion

        public TextManager(Game game)
            : base(game)
        {
            Global = this;
        }

        //A manager added after the game has initialized is initialized (and so loaded) by Components.Add
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            base.LoadContent();
        }

        #region Texts
        /// <summary>
        /// A new white line in the score font.
        /// </summary>
        public Text NewText(string text, Vector2 position)
        {
            return NewText(text, position, Color.White, RocketXNA.ScoreFont);
        }

        public Text NewText(string text, Vector2 position, Color color, SpriteFont font)
        {
            Text t = new Text(this, text, position, color, font);
            texts.Add(t);
            return t;
        }
        #endregion

        public override void Draw(GameTime gameTime)
        {
            if (RocketXNA.CurrentGameState == RocketXNA.GameState.HighScores)
            {
                spriteBatch.Begin();

                //the screen's backdrop (loaded by the game's Draw), once, by the current manager
                if (this == Global && RocketXNA.menuTexture != null)
                {
                    spriteBatch.Draw(RocketXNA.menuTexture, RocketXNA.safeBounds, Color.White);
                }

                Vector2 scroll = new Vector2(0, RocketXNA.offsetY);
                foreach (Text t in texts)
                {
                    if (t.Visible)
                    {
                        spriteBatch.DrawString(t.Font, t.Value, t.Position - scroll, t.Color);
                    }
                }

                spriteBatch.End();
            }

            base.Draw(gameTime);
        }

        /// <summary>
        /// Takes the manager out of the game's components and drops its texts.
        /// Safe to call more than once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Game.Components.Remove(this);

                texts.Clear();

                if (spriteBatch != null)
                {
                    spriteBatch.Dispose();
                    spriteBatch = null;
                }
            }

            base.Dispose(disposing);
        }
    }
}
