using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace RocketXNA.Tests
{
    public class EndOfGameTests
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void LosingTheLastShipWithNoContinueLeftEndsTheGame(bool paid)
        {
            using (GameSession game = new GameSession(GameSession.NewSaveFolder(), paid))
            {
                game.StartStage(0);
                Assert.True(game.Until(() => game.State == RocketXNA.GameState.StoryMode, 300));
                // The first A tells the rest of the story, the second leaves it.
                game.Press(Keys.A);
                game.Press(Keys.A);
                Assert.True(game.Until(() => game.State == RocketXNA.GameState.Play && RocketXNA.enemies.Count > 0, 600));
                // A score above zero, so the line sought in the high-score list is one this game
                // earned.
                Assert.True(game.FightUntil(() => game.Ship.score > 0, 3000));

                // the last ship of the last continue is lost
                int score = game.Ship.score;
                game.Ship.Continues = 1;
                game.Ship.Lives = 0;
                // Setting the fields is enough: no hit is needed, and the game notices within 10
                // frames.
                Assert.True(game.Until(() => game.State == RocketXNA.GameState.LoseGame, 10));

                // A: the trial goes back to the menu, the full version saves the score and lists it
                game.Press(Keys.A);
                if (!paid)
                    Assert.Equal(RocketXNA.GameState.MainMenu, game.State);
                else
                    Assert.True(game.Until(() => game.State == RocketXNA.GameState.HighScores && HighScoreTests.Lines(game).Any(l => l.Contains(" - " + score + " ")), 300));
            }
        }

        [Fact]
        public void BeatingTheFinalBossWinsTheGameCashesInAndShowsScoresThenCredits()
        {
            // the saved progression has reached the last stage
            string saves = GameSession.NewSaveFolder();
            string container = Path.Combine(saves, "RocketXNA", "RocketEPISODE1");
            Directory.CreateDirectory(container);
            // Written before the session starts, so the game finds stage 18 reached when it loads
            // its saves.
            using (FileStream file = File.Create(Path.Combine(container, RocketXNA.ProgressionFilename)))
                new XmlSerializer(typeof(RocketXNA.StageProgressionData)).Serialize(file, new RocketXNA.StageProgressionData(18));

            using (GameSession game = new GameSession(saves, paid: true))
            {
                game.StartStage(18);
                Assert.True(game.Until(() => game.State == RocketXNA.GameState.Play && RocketXNA.enemies.Count > 0, 600));
                Assert.Equal((byte)RocketXNA.enemyTypes.RedfinalBoss, RocketXNA.enemies[0].enemyType);

                // it comes on guarded, and drops its guard only now and then
                game.Frames(60);
                // Still invincible a second in, which is why the fight below is given 30000
                // frames.
                Assert.Equal(Enemy.enemyModes.Invincible, RocketXNA.enemies[0].currentMode);
                Assert.True(game.FightUntil(() => game.State == RocketXNA.GameState.WinStage, 30000));

                // the closing story, then the win-game screen turns the cash into score
                game.Press(Keys.A);
                Assert.Equal(RocketXNA.GameState.StoryMode, game.State);
                // These two presses finish the closing story and leave it.
                game.Press(Keys.A);
                game.Press(Keys.A);
                Assert.True(game.Until(() => game.State == RocketXNA.GameState.WinGame, 600));
                int cash = game.Ship.Cash, score = game.Ship.score;
                // At least 1000 cash, so the conversion below moves the score by a measurable
                // amount.
                Assert.True(cash >= 1000);
                Assert.True(game.Until(() => game.Ship.Cash == 0, 3000));

                // 50 points for every 10 of cash but the last
                Assert.Equal(score + 5 * (cash - 10), game.Ship.score);

                // A: the high-score list with the final score, B: the credits
                game.Press(Keys.A);
                score = game.Ship.score;
                Assert.True(game.Until(() => game.State == RocketXNA.GameState.HighScores && HighScoreTests.Lines(game).Any(l => l.Contains(" - " + score + " ")), 300));
                game.Press(Keys.B);
                Assert.Equal(RocketXNA.GameState.Credits, game.State);
            }
        }

        [Fact]
        public void WinningTheLastDemoStageShowsThePurchaseScreenWhichBuysNothing()
        {
            // No paid argument: a trial session, which the Guide.IsTrialMode check below relies
            // on.
            using (GameSession game = new GameSession(GameSession.NewSaveFolder()))
            {
                // the last of the demo stages, 13
                game.StartStage(13);
                Assert.True(game.Until(() => game.State == RocketXNA.GameState.Play && RocketXNA.enemies.Count > 0, 600));
                // Stops on any state but Play, so a lost stage fails on the state check below
                // rather than as a timeout.
                Assert.True(game.FightUntil(() => game.State != RocketXNA.GameState.Play, 20000));
                Assert.Equal(RocketXNA.GameState.PurchaseGame, game.State);

                // "Purchase now!": nobody can buy here, so the trial goes on showing the purchase screen
                game.Press(Keys.A);
                game.Frames(30);
                Assert.Equal(RocketXNA.GameState.PurchaseGame, game.State);
                Assert.True(Guide.IsTrialMode);
                // A running cannotPurchaseTimer shows the press was taken as a refused purchase,
                // not lost.
                Assert.True(game.Game.cannotPurchaseTimer > 0);
            }
        }
    }
}
