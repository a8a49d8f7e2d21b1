/*
 * Runs one game session from its splash screen to the main menu, asserting the state after each
 * step, with test parallelization turned off for the assembly.
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RocketXNA.Tests
{
    public class StartTests
    {
        [Fact]
        public void GameLoadsItsContentPlaysTheSplashAndReachesThePressAScreen()
        {
            // The using block disposes the session even when an assertion fails.
            using (GameSession game = new GameSession(GameSession.NewSaveFolder()))
            {
                Assert.Equal(RocketXNA.GameState.SplashScreen, game.State);
                Assert.Equal(66, RocketXNA.sprites.Count);

                // the splash ends by itself
                Assert.True(game.Until(() => game.State == RocketXNA.GameState.GetControllingPlayer, 600));

                // The next assertion expects A to lead straight to the main menu.
                game.Press(Microsoft.Xna.Framework.Input.Keys.A);
                Assert.Equal(RocketXNA.GameState.MainMenu, game.State);
            }
        }
    }
}
