using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RocketXNA
{
    /// <summary>
    /// One line of text on the high-score screen, drawn by the TextManager that made it
    /// (see TextManager.NewText).
    /// </summary>
    public class Text
    {
        #region Fields
        public string Value;
        public Vector2 Position;
        public Color Color;
        public SpriteFont Font;

        //hidden until the caller shows it
        public bool Visible;

        //the manager that draws this text
        public TextManager Manager;
        #endregion

        public Text(TextManager manager, string value, Vector2 position, Color color, SpriteFont font)
        {
            Manager = manager;
            Value = value;
            Position = position;
            Color = color;
            Font = font;
        }

        /// <summary>
        /// Takes the text off its manager, so it is no longer drawn.
        /// </summary>
        public void Dispose()
        {
            Manager.texts.Remove(this);
        }
    }
}
