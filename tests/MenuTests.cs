/*
 * Walks the menus with key presses and checks the game's static flags, the media player and the
 * state they leave behind. The first test toggles music, sound effects and rumble in the options
 * screen, then opens and closes How To Play and Credits. The second pauses a stage and checks
 * through the stage clock that time stands still, then quits through the confirm screen.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace RocketXNA.Tests
{
    public class MenuTests
    {
        [Fact]
        public void OptionsToggleMusicSoundAndRumbleAndTheMenusReturnToTheMainMenu()
        {
            using (GameSession game = new GameSession(GameSession.NewSaveFolder()))
            {
                game.ToMainMenu();
                // One Down from the top of the main menu selects Options.
                game.Press(Keys.Down);
                game.Press(Keys.A);
                Assert.Equal(RocketXNA.GameState.OptionsScreen, game.State);

                // music: off stops the player, on again; then sound effects and rumble off
                game.Press(Keys.A);
                Assert.False(RocketXNA.musicON);
                Assert.Equal(MediaState.Stopped, MediaPlayer.State);
                game.Press(Keys.A);
                Assert.True(RocketXNA.musicON);
                // Two Downs move from music to sound effects, and one more moves to rumble.
                game.Press(Keys.Down);
                game.Press(Keys.Down);
                game.Press(Keys.A);
                Assert.False(RocketXNA.sfxON);
                game.Press(Keys.Down);
                game.Press(Keys.A);
                Assert.False(RocketXNA.rumbleON);
                // The earlier toggles held while the others changed.
                Assert.True(RocketXNA.musicON && !RocketXNA.sfxON);
                game.Press(Keys.B);
                Assert.Equal(RocketXNA.GameState.MainMenu, game.State);

                // How To Play closes with A, Credits with B
                for (int i = 0; i < 3; i++)
                    game.Press(Keys.Down);
                game.Press(Keys.A);
                Assert.Equal(RocketXNA.GameState.HowToPlay, game.State);
                game.Press(Keys.A);
                Assert.Equal(RocketXNA.GameState.MainMenu, game.State);
                for (int i = 0; i < 4; i++)
                    game.Press(Keys.Down);
                game.Press(Keys.A);
                Assert.Equal(RocketXNA.GameState.Credits, game.State);
                game.Press(Keys.B);
                Assert.Equal(RocketXNA.GameState.MainMenu, game.State);
            }
        }

        [Fact]
        public void PauseStopsPlayUntilResumedAndQuittingReturnsToTheMainMenu()
        {
            using (GameSession game = new GameSession(GameSession.NewSaveFolder()))
            {
                game.StartStage(0);
                Assert.True(game.Until(() => game.State == RocketXNA.GameState.StoryMode, 300));
                game.Press(Keys.A);
                game.Press(Keys.A);
                Assert.True(game.Until(() => game.State == RocketXNA.GameState.Play && RocketXNA.enemies.Count > 0, 600));

                // paused, the stage clock stands still; A plays on
                GameClock clock = game.Field<GameClock>("gameClock");
                game.Press(Keys.P);
                Assert.Equal(RocketXNA.GameState.Paused, game.State);
                // The time is read after the pause has taken effect, so a second of paused frames
                // must leave it unchanged.
                double time = clock.Milliseconds;
                game.Frames(60);
                Assert.Equal(time, clock.Milliseconds);
                game.Press(Keys.A);
                Assert.Equal(RocketXNA.GameState.Play, game.State);
                game.Frames(60);
                // The clock moves again once play resumes.
                Assert.True(clock.Milliseconds > time);

                // Escape asks first; yes ends the game at the main menu
                game.Press(Keys.Escape);
                Assert.Equal(RocketXNA.GameState.AreYouSure, game.State);
                // Saying yes goes to the main menu, not to the high scores as a finished game does
                // in the full version.
                game.Press(Keys.A);
                Assert.Equal(RocketXNA.GameState.MainMenu, game.State);
            }
        }
    }
}
