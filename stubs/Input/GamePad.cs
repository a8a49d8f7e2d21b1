// Stand-in for MonoGame's Microsoft.Xna.Framework.Input.GamePad (the Xbox 360 controller the game requires).
// Every player has a connected controller with nothing pressed, so the keyboard, which the game reads
// beside the pad, drives the game. Vibration is accepted and dropped.
namespace Microsoft.Xna.Framework.Input
{
    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            // this MonoGame constructor makes a connected state; these values press nothing
            return new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(), new GamePadDPad());
        }

        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            return true;
        }
    }
}
