/*
 * Handles controller vibration requests and the end of an asynchronous Guide message box.
 * RumbleController writes the amounts and the duration into the Controller_ fields declared with
 * the rest of the game's player state.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace RocketXNA
{
    public partial class RocketXNA : Microsoft.Xna.Framework.Game
    {
        private bool RumbleController(float leftAMT, float rightAMT, float Duration)
        {
            // A positive counter means a rumble is still running, so the new request is refused
            // and false is returned without touching the stored amounts or duration.
            if (Controller_Counter > 0)
            {
                return false;
            }
            Controller_Counter = Duration;
            Controller_LeftAmt = leftAMT;
            Controller_RightAmt = rightAMT;
            return true;
        }

        /// <summary>
        /// Finishes the message box call for the IAsyncResult it receives; the button index that
        /// EndShowMessageBox returns is discarded.
        /// </summary>
        private void confirmwarning(IAsyncResult result)
        {
            Guide.EndShowMessageBox(result);
        }
    }
}
