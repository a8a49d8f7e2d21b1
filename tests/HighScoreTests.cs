/*
 * Tests the high score screen in the trial and full versions, keeping scores and the unlocked
 * stage across new sessions on one shared save folder, and starting up with save files that cannot
 * be read. Lines reads the game's private list of Text lines as strings and is the only view the
 * tests have of what the screen lists. The sessions in a test run in order on the same folder, so
 * each later session sees only what earlier ones wrote to disk, since the constructor resets the
 * game's statics.
 */
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace RocketXNA.Tests
{
    public class HighScoreTests
    {
        internal static string[] Lines(GameSession game)
        {
            Text[] lines = game.Field<Text[]>("data_");
            // A list not built yet gives an empty array, and null entries are skipped, so Any and
            // Empty can be used at any frame.
            return lines == null ? new string[0] : lines.Where(t => t != null).Select(t => t.Value).ToArray();
        }

        [Fact]
        public void TrialShowsThePurchaseScreenForHighScores()
        {
            // The session runs in trial mode by default.
            using (GameSession game = new GameSession(GameSession.NewSaveFolder()))
            {
                game.ToMainMenu();
                // Two Downs from the main menu's top item reach the high scores entry.
                game.Press(Keys.Down);
                game.Press(Keys.Down);
                game.Press(Keys.A);
                Assert.Equal(RocketXNA.GameState.PurchaseGame, game.State);
            }
        }

        [Fact]
        public void FullVersionKeepsScoresAndTheUnlockedStageAcrossARestart()
        {
            // One folder is shared by three sessions, so scores and progression can only reach
            // later sessions through the files.
            string saves = GameSession.NewSaveFolder();
            int score;
            // With paid set, trial mode is off for this session.
            using (GameSession game = new GameSession(saves, paid: true))
            {
                // win the first stage, go on to the second, then quit to the menu
                game.StartStage(0);
                Assert.True(game.Until(() => game.State == RocketXNA.GameState.StoryMode, 300));
                game.Press(Keys.A);
                game.Press(Keys.A);
                Assert.True(game.Until(() => game.State == RocketXNA.GameState.Play && RocketXNA.enemies.Count > 0, 600));
                Assert.True(game.FightUntil(() => game.State == RocketXNA.GameState.WinStage, 6000));
                // A on the win screen goes straight into play of the next stage, and within five
                // frames the second stage (1) is unlocked.
                game.Press(Keys.A);
                Assert.Equal(RocketXNA.GameState.Play, game.State);
                game.Frames(5);
                Assert.Equal(1, RocketXNA.currentUnlockedStage);

                // The score is read before quitting, to find it in the list later.
                score = game.Ship.score;
                game.Press(Keys.Escape);
                Assert.Equal(RocketXNA.GameState.AreYouSure, game.State);
                game.Press(Keys.A);

                // the finished game's score is saved and listed
                Assert.True(game.Until(() => game.State == RocketXNA.GameState.HighScores && Lines(game).Any(l => l.Contains(" - " + score + " ")), 300));

                // back to the "press A" screen and in again: the list is read anew with the score
                game.Press(Keys.B);
                game.Press(Keys.B);
                Assert.Equal(RocketXNA.GameState.GetControllingPlayer, game.State);

                // waiting there lets go of the old list once, not every frame
                TextManager manager = TextManager.Global;
                game.Frames(3);
                // The same manager after three frames shows it was not replaced on each frame
                // spent there.
                Assert.Same(manager, TextManager.Global);
                game.Press(Keys.A);
                game.Press(Keys.Down);
                game.Press(Keys.Down);
                game.Press(Keys.A);
                Assert.True(game.Until(() => game.State == RocketXNA.GameState.HighScores && Lines(game).Any(l => l.Contains(" - " + score + " ")), 300));
            }

            // This new game starts from the launch statics, so the score and stage can only come
            // from the save folder.
            using (GameSession game = new GameSession(saves, paid: true))
            {
                game.ToMainMenu();
                game.Press(Keys.Down);
                game.Press(Keys.Down);
                game.Press(Keys.A);
                // The score saved without a signed-in player appears under that name in the global
                // list first shown.
                Assert.True(game.Until(() => Lines(game).Any(l => l.StartsWith("* Not Signed In * - " + score + " ")), 300));
                Assert.Equal("Global highscores", game.Field<Text>("instructions_").Value);

                // A shows the player's own scores
                game.Press(Keys.A);
                Assert.Equal("Local highscores", game.Field<Text>("instructions_").Value);
                // The local list holds only the one score saved above.
                Assert.Single(Lines(game));

                // Y asks, A answers yes: the list is emptied
                game.Press(Keys.Y);
                Assert.Equal(RocketXNA.GameState.ConfirmScoreReset, game.State);
                game.Press(Keys.A);
                Assert.Equal(RocketXNA.GameState.HighScores, game.State);
                Assert.Empty(Lines(game));

                // the stage select offers the second stage that was unlocked before the restart
                game.Press(Keys.B);
                Assert.Equal(RocketXNA.GameState.MainMenu, game.State);
                game.Press(Keys.A);
                // The stage select opens on stage 1, the one unlocked before the restart.
                Assert.True(game.Until(() => game.Field<int>("CurrentLevel") == 1, 60));
                game.Press(Keys.Right);
                game.Press(Keys.A);
                // Play must start on a stage with 7 enemies.
                Assert.True(game.Until(() => game.State == RocketXNA.GameState.Play && game.Field<int>("numberOfenemiesThisStage") == 7, 300));
            }

            // the saved list was cleared too
            using (GameSession game = new GameSession(saves, paid: true))
            {
                game.ToMainMenu();
                game.Press(Keys.Down);
                game.Press(Keys.Down);
                game.Press(Keys.A);
                // For two seconds no line appears, since the reset emptied the saved list as well.
                Assert.False(game.Until(() => Lines(game).Length > 0, 120));
                Assert.Equal(RocketXNA.GameState.HighScores, game.State);
            }
        }

        [Fact]
        public void SavesThatCannotBeReadDoNotStopTheGame()
        {
            // a truncated score table, and a progression file that another program holds open
            string saves = GameSession.NewSaveFolder();
            // The game's container sits under the save folder that the session sets as
            // XDG_DATA_HOME.
            string container = Path.Combine(saves, "RocketXNA", "RocketEPISODE1");
            Directory.CreateDirectory(container);
            File.WriteAllText(Path.Combine(container, HighscoreComponent.HighscoreFilename), "<?xml version=\"1.0\"?><ArrayOfHighscore><Highscore>");
            string progression = Path.Combine(container, RocketXNA.ProgressionFilename);
            // The progression file stays open, with no sharing, for as long as the whole session
            // runs.
            using (FileStream held = new FileStream(progression, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
            using (GameSession game = new GameSession(saves, paid: true))
            {
                // the stage select reads the progression: it is written anew from the first stage
                game.ToMainMenu();
                game.Press(Keys.A);
                game.Frames(5);
                Assert.Equal(RocketXNA.GameState.StageSelectScreen, game.State);
                // The progression is written out again with stage 0 as the current stage.
                Assert.Contains("<currentStage>0</currentStage>", File.ReadAllText(progression));

                // the score list is empty
                game.Press(Keys.B);
                game.Press(Keys.Down);
                game.Press(Keys.Down);
                game.Press(Keys.A);
                Assert.True(game.Until(() => game.State == RocketXNA.GameState.HighScores, 60));
                // The truncated score table yields an empty list rather than stopping the game.
                Assert.Empty(Lines(game));
            }
        }
    }
}
