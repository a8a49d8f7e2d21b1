using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RocketXNA
{
    /// <summary>
    /// The stage's clock: counts the time in play up from 0, or (when Countdown is set)
    /// down from Minutes:Seconds to 0. Setting Reset restarts it on the next Update.
    /// </summary>
    public class GameClock
    {
        #region Fields
        //restart the clock on the next Update
        public bool Reset;

        //count down from Minutes:Seconds instead of up from 0
        public bool Countdown;

        //where a countdown starts
        public double Minutes;
        public double Seconds;

        //while paused the clock does not move
        public bool paused;

        //the time on the clock, in milliseconds
        public double Milliseconds;
        #endregion

        /// <summary>
        /// Reset is applied before this frame's time is added, so a countdown starts one frame's
        /// worth below its full value.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (Reset)
            {
                if (Countdown)
                {
                    // 2 minutes and 30 seconds give (120 + 30) * 1000 = 150000 ms.
                    Milliseconds = ((Minutes * 60) + Seconds) * 1000;
                }
                else
                {
                    Milliseconds = 0;
                }
                Reset = false;
            }

            if (!paused)
            {
                double elapsed = gameTime.ElapsedGameTime.TotalMilliseconds;

                if (Countdown)
                {
                    // Held at 0 so a countdown never shows a negative time; the Play state treats
                    // 0 as time up.
                    Milliseconds = Math.Max(Milliseconds - elapsed, 0);
                }
                else
                {
                    Milliseconds += elapsed;
                }
            }
        }

        /// <summary>
        /// Draws the time as mm:ss at the top centre of the safe area, with a dark shadow.
        /// Called inside a begun SpriteBatch.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, SpriteFont font, Rectangle safeBounds)
        {
            // Truncated, so 59999 ms shows 00:59 and 60000 shows 01:00.
            int totalSeconds = (int)(Milliseconds / 1000);
            string time = string.Format("{0:00}:{1:00}", totalSeconds / 60, totalSeconds % 60);

            Vector2 position = new Vector2(safeBounds.Left + safeBounds.Width / 2 - font.MeasureString(time).X / 2, safeBounds.Top);

            spriteBatch.DrawString(font, time, position, Color.Black);
            // The shadow is drawn first, so the yellow text, 2 pixels down and right, lands on
            // top.
            spriteBatch.DrawString(font, time, position + new Vector2(2, 2), Color.Yellow);
        }
    }
}
