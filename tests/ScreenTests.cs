using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace RocketXNA.Tests
{
    public class ScreenTests
    {
        [Fact]
        public void StoryWarpAndPlayScreensShowTheirParts()
        {
            using (GameSession game = new GameSession(GameSession.NewSaveFolder()))
            {
                game.StartStage(0);
                Assert.True(game.Until(() => game.State == RocketXNA.GameState.StoryMode, 300));

                // the story is told a little at a time; A tells the rest, A again leaves it
                StoryTeller story = game.Field<StoryTeller>("curStory");
                game.Frames(30);
                Assert.False(story.done);
                Assert.InRange(story.charactersTold, 1, story.story.Length - 1);
                game.Press(Keys.A);
                Assert.True(story.done);
                Assert.Equal(RocketXNA.GameState.StoryMode, game.State);
                game.Press(Keys.A);
                Assert.Equal(RocketXNA.GameState.Warp, game.State);

                // the star field rushes by during the warp
                Vector2 offset = RocketXNA.myBackgroundLayer1.offset;
                game.Frames(10);
                Assert.True(Vector2.Distance(offset, RocketXNA.myBackgroundLayer1.offset) > 50);
                Assert.True(game.Until(() => game.State == RocketXNA.GameState.Play && RocketXNA.enemies.Count > 0, 600));

                // in play the bars are up and the clock runs
                Healthbar healthbar = game.Field<Healthbar>("playerHealthbar");
                GameClock clock = game.Field<GameClock>("gameClock");
                game.Frames(5);
                Assert.True(healthbar.mActive);
                Assert.True(game.Field<Healthbar>("playerSpecialbar").mActive);
                Assert.Equal(100, healthbar.mCurrentHealth);
                double time = clock.Miliseconds;
                game.Frames(60);
                Assert.InRange(clock.Miliseconds - time, 900, 1100);

                // a hit lowers the health bar with the ship's shields: step into an enemy shot
                Assert.True(game.Until(() => game.Ship.Health < 15, 3000, () =>
                {
                    Bullet shot = RocketXNA.bullets.Where(b => b.bulletOwner == Bullet.bullet_owner.enemy).OrderByDescending(b => b.Position.Y).FirstOrDefault();
                    float target = shot != null ? shot.Position.X : game.Ship.Position.X;
                    game.Hold(Keys.Left, target < game.Ship.Position.X - 4);
                    game.Hold(Keys.Right, target > game.Ship.Position.X + 4);
                }));
                game.Frame();
                Assert.Equal((int)(game.Ship.Health / 15 * 100), healthbar.mCurrentHealth);
                Assert.True(healthbar.mCurrentHealth < 100);
            }
        }
    }
}
