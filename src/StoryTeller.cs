using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RocketXNA
{
    /// <summary>
    /// Tells a story text on the story screen, a few characters at a time like a typewriter.
    /// </summary>
    public class StoryTeller
    {
        #region Fields
        public string story;

        //true once the whole text has been told (or the player skipped to the end)
        public bool done;

        //how many characters have been told so far
        public float charactersTold;
        public float charactersPerSecond = 40f;

        public string hint = "Press A to continue";

        //the story with line breaks put in to fit the screen (worked out on the first Draw)
        string wrappedStory;
        #endregion

        public StoryTeller(string story)
        {
            this.story = story;
        }

        public void Update(float elapsed)
        {
            if (!done)
            {
                charactersTold += charactersPerSecond * elapsed;
                if (charactersTold >= story.Length)
                {
                    done = true;
                }
            }

            if (done)
            {
                charactersTold = story.Length;
            }
        }

        /// <summary>
        /// Draws the story screen over the safe area and the part of the story told so far,
        /// word-wrapped inside it, plus a hint once it has all been told.
        /// Called inside a begun SpriteBatch.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Texture2D texture, SpriteFont font, Rectangle safeBounds)
        {
            spriteBatch.Draw(texture, safeBounds, Color.White);

            //leave a margin inside the screen's frame
            Rectangle textArea = safeBounds;
            textArea.Inflate(-safeBounds.Width / 10, -safeBounds.Height / 8);

            if (wrappedStory == null)
            {
                wrappedStory = Wrap(story, font, textArea.Width);
            }

            int count = done ? wrappedStory.Length : (int)charactersTold;
            string told = wrappedStory.Substring(0, count);

            Vector2 position = new Vector2(textArea.Left, textArea.Top);
            spriteBatch.DrawString(font, told, position, Color.Black);
            spriteBatch.DrawString(font, told, position + new Vector2(2, 2), Color.White);

            if (done)
            {
                Vector2 hintPosition = new Vector2(textArea.Left + textArea.Width / 2 - font.MeasureString(hint).X / 2,
                                                   textArea.Bottom - font.LineSpacing);
                spriteBatch.DrawString(font, hint, hintPosition, Color.Black);
                spriteBatch.DrawString(font, hint, hintPosition + new Vector2(2, 2), Color.Yellow);
            }
        }

        /// <summary>
        /// Word-wraps the text to the given width by turning the spaces where lines break
        /// into line breaks, so the result has the same length as the text and the
        /// characters told so far are simply its beginning.
        /// </summary>
        string Wrap(string text, SpriteFont font, int maxWidth)
        {
            StringBuilder result = new StringBuilder();
            string line = null;

            foreach (string word in text.Split(' '))
            {
                if (line == null)
                {
                    line = word;
                }
                else if (font.MeasureString(line + " " + word).X > maxWidth)
                {
                    result.Append(line);
                    result.Append('\n');
                    line = word;
                }
                else
                {
                    line += " " + word;
                }
            }
            result.Append(line);

            return result.ToString();
        }
    }
}
