/*
 * Drives the game frame by frame through GameSession and checks rules of play against the game's
 * own state. The rules checked are the flow of a stationary stage from story to warp, play, win
 * and the next stage with its weapon shop, walls on a scrolling stage, a boss shielded by its
 * segments, powerup effects, shield damage and pixel-exact collision. Each test opens its own
 * session on a fresh save folder and disposes it at the end. The game's statics, such as the
 * enemies, bullets, blocks and powerups lists, are reset to their launch values by each session's
 * constructor. Private fields are read by name through Field.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace RocketXNA.Tests
{
    public class GameObjectTests
    {
        [Fact]
        public void StationaryStageIsWonByShootingItsEnemiesAndTheNextStageLoads()
        {
            // Without the paid flag the session sets trial mode, which decides the stage that
            // follows the first one below.
            using (GameSession game = new GameSession(GameSession.NewSaveFolder()))
            {
                // Stage index 0 means no Down and no Right on the stage select, so A picks the
                // first stage.
                game.StartStage(0);
                // Frame steps 1/60 s, so 300 frames is five seconds of game time.
                Assert.True(game.Until(() => game.State == RocketXNA.GameState.StoryMode, 300));

                // the story is told a little at a time; A tells the rest, A again leaves it
                StoryTeller story = game.Field<StoryTeller>("curStory");
                // Half a second is too short for the story to finish by itself.
                game.Frames(30);
                Assert.False(story.done);
                game.Press(Keys.A);
                Assert.True(story.done);
                Assert.Equal(RocketXNA.GameState.StoryMode, game.State);
                game.Press(Keys.A);
                Assert.Equal(RocketXNA.GameState.Warp, game.State);
                // Play alone is not enough; the wait goes on until enemies have spawned, for up to
                // ten seconds.
                Assert.True(game.Until(() => game.State == RocketXNA.GameState.Play && RocketXNA.enemies.Count > 0, 600));
                // Kept to prove later that the ship really moved during the fight.
                float shipX = game.Ship.Position.X;

                // a hit lowers the health bar with the ship's shields: step into an enemy shot
                Healthbar healthbar = game.Field<Healthbar>("playerHealthbar");
                // Before each frame the ship steers toward the X of the enemy shot with the
                // largest Y, or holds still if there is none. With a 4 pixel dead zone, neither
                // Left nor Right is held when the target is within ±4. The wait ends at the first
                // health below 15.
                Assert.True(game.Until(() => game.Ship.Health < 15, 3000, () =>
                {
                    Bullet shot = RocketXNA.bullets.Where(b => b.bulletOwner == Bullet.bullet_owner.enemy).OrderByDescending(b => b.Position.Y).FirstOrDefault();
                    float target = shot != null ? shot.Position.X : game.Ship.Position.X;
                    game.Hold(Keys.Left, target < game.Ship.Position.X - 4);
                    game.Hold(Keys.Right, target > game.Ship.Position.X + 4);
                }));
                // One more frame lets the health bar follow the lowered health before it is
                // compared.
                game.Frame();
                // The bar shows health as a truncated percentage of 15, for example health 14.25
                // gives 14.25 / 15 * 100 = 95.
                Assert.Equal((int)(game.Ship.Health / 15 * 100), healthbar.mCurrentHealth);
                Assert.True(healthbar.mCurrentHealth < 100);

                // FightUntil keeps the ship's health at its maximum, so only the enemies can end
                // this wait, within 100 seconds.
                Assert.True(game.FightUntil(() => game.State == RocketXNA.GameState.WinStage, 6000));
                Assert.NotEqual(shipX, game.Ship.Position.X);
                Assert.True(game.Ship.score >= 5 * 100);
                Assert.Empty(RocketXNA.enemies);

                // every shot that hit is no longer counted as missed
                Player ship = game.Ship;
                // At least five shots must have hit, so the missed count lies between 0 and fired
                // minus 5.
                Assert.InRange(ship.shotsMissed, 0, ship.shotsFired - 5);
                // The percentage is the hits over the shots fired, using float division, for
                // example 40 fired and 10 missed gives 30 / 40 * 100 = 75.
                Assert.Equal((int)((ship.shotsFired - ship.shotsMissed) / (float)ship.shotsFired * 100), (int)ship.shotPercentage);

                // the stage's bonus takes the points for a continue past its mark
                double stageTime = game.Field<GameClock>("gameClock").Milliseconds;
                int continues = ship.Continues;
                // Setting the counter 400 short of ContinuePoints means the stage bonus added when
                // A leaves the win screen crosses the mark and grants one continue.
                ship.ContinueCounter = Player.ContinuePoints - 400;
                game.Press(Keys.A);
                Assert.Equal(continues + 1, ship.Continues);

                // the trial's next demo stage: its story, the weapon shop, the warp, then play with the clock from zero
                Assert.Equal(3, game.Field<int>("CurrentLevel"));
                Assert.Equal(RocketXNA.GameState.StoryMode, game.State);
                // As on the first stage, the first A tells the rest of the story and the second
                // leaves it.
                game.Press(Keys.A);
                game.Press(Keys.A);
                Assert.True(game.Until(() => game.State == RocketXNA.GameState.WeaponShop, 10));

                // the weapon shop: the second weapon ($1000) is bought through the confirm screen
                int cash = ship.Cash;
                // The cash must be at least 1000 and below 8000, so the second weapon is
                // affordable and the fifth is not.
                Assert.InRange(cash, 1000, 7999);
                // Right moves the shop's choice from the first weapon (index 0) to the second.
                game.Press(Keys.Right);
                game.Press(Keys.A);
                Assert.Equal(RocketXNA.GameState.ConfirmPurchase, game.State);
                game.Press(Keys.A);
                // An extra frame passes before the cash is read.
                game.Frame();
                Assert.Equal(cash - 1000, ship.Cash);
                Assert.Equal(1, ship.currentWeapon);

                // the fifth ($8000) is more than the ship has: refused, and it costs nothing
                game.Press(Keys.Right);
                game.Press(Keys.Right);
                game.Press(Keys.Right);
                game.Press(Keys.A);
                // Half a second passes before the checks, so a purchase that went through late
                // would still show.
                game.Frames(30);
                Assert.Equal(cash - 1000, ship.Cash);
                Assert.Equal(1, ship.currentWeapon);
                Assert.Equal(RocketXNA.GameState.WeaponShop, game.State);
                // B leaves the shop; the warp then runs before play.
                game.Press(Keys.B);
                Assert.True(game.Until(() => game.State == RocketXNA.GameState.Play, 600));
                game.Frames(60);
                Assert.False(ship.gotContinue);
                // Sixty frames are about 1000 ms. A clock carried over from the first stage would
                // read at least stageTime.
                Assert.InRange(game.Field<GameClock>("gameClock").Milliseconds, 1, stageTime - 1);
            }
        }

        [Fact]
        public void ScrollingStageWallsStopBulletsAndKillTheShip()
        {
            // The session runs in trial mode, on a new save folder.
            using (GameSession game = new GameSession(GameSession.NewSaveFolder()))
            {
                // Index 6 is one Down (6 / 5) and one Right (6 % 5) on the stage select.
                game.StartStage(6);
                Assert.True(game.Until(() => game.State == RocketXNA.GameState.Play && RocketXNA.blocks.Count > 0, 600));
                Assert.Equal(RocketXNA.levelType.Scrolling, RocketXNA.currentLevelType);
                // The checkpoint counter must first run down to zero, so the value checked after
                // the death can only come from the death.
                Assert.True(game.Until(() => game.Field<float>("Checkpoint_Counter") <= 0, 400));

                // under the first wall, fire and speed the scrolling up until the wall comes down on the ship
                Player ship = game.Ship;
                int lives = ship.Lives;
                // The ship holds Left until its X is below 400, for at most five seconds.
                Assert.True(game.Until(() => ship.Position.X < 400, 300, () => game.Hold(Keys.Left, true)));
                game.Hold(Keys.Left, false);
                game.Hold(Keys.Up, true);
                bool stopped = false;
                int frame = 0;
                bool died = game.Until(() => ship.Lives < lives, 1500, () =>
                {
                    // A is down one frame in twelve (frames 0, 12, 24, ...) and up in between.
                    game.Hold(Keys.A, frame++ % 12 == 0);
                    // The wall is the lowest block more than 40 pixels above the ship whose 32
                    // pixel wide span holds the ship's X.
                    Block wall = RocketXNA.blocks.Where(b => b.position.Y < ship.Position.Y - 40 && ship.Position.X >= b.position.X && ship.Position.X < b.position.X + 32)
                        .OrderByDescending(b => b.position.Y).FirstOrDefault();
                    // Checks run only while that wall is on screen, with a Y above 0.
                    if (wall != null && wall.position.Y > 0)
                    {
                        // These are the player's bullets in the ship's column, within 4 pixels of
                        // its X.
                        Bullet[] column = RocketXNA.bullets.Where(b => b.bulletOwner == Bullet.bullet_owner.player && Math.Abs(b.Position.X - ship.Position.X) < 4).ToArray();
                        // No bullet with a real rectangle may lie wholly above the wall's top
                        // edge, as it would if it had passed through the wall.
                        Assert.DoesNotContain(column, b => b.rect.Height > 0 && b.rect.Bottom < wall.position.Y);
                        // This records that at least one bullet in the column reached within 48
                        // pixels of the wall's top.
                        stopped |= column.Any(b => b.Position.Y < wall.position.Y + 48);
                    }
                });
                Assert.True(stopped);
                Assert.True(died);
                // The death sets the counter back to 5, and the few frames since may only have
                // taken it down to 4.9.
                Assert.InRange(game.Field<float>("Checkpoint_Counter"), 4.9f, 5f);

                // losing the last ship ends the stage; a continue plays it again with three ships
                ship.Lives = 0;
                int continuesLeft = ship.Continues;
                Assert.True(game.Until(() => game.State == RocketXNA.GameState.LoseStage, 10));
                // Losing the stage spends one continue.
                Assert.Equal(continuesLeft - 1, ship.Continues);
                // The keys still held from the wall run are released, and a frame passes, before A
                // answers the lose screen.
                game.Hold(Keys.Up, false);
                game.Hold(Keys.Left, false);
                game.Hold(Keys.A, false);
                game.Frame();
                game.Press(Keys.A);
                Assert.Equal(RocketXNA.GameState.Play, game.State);
                Assert.Equal(3, ship.Lives);
            }
        }

        [Fact]
        public void BossStageBossIsShieldedByItsSegmentsUntilTheyDie()
        {
            using (GameSession game = new GameSession(GameSession.NewSaveFolder()))
            {
                // Index 7 is one Down and two Rights on the stage select.
                game.StartStage(7);
                Assert.True(game.Until(() => game.State == RocketXNA.GameState.Play && RocketXNA.enemies.Count > 0, 600));
                Enemy boss = RocketXNA.enemies[0];
                Assert.Equal((byte)RocketXNA.enemyTypes.redBoss, boss.enemyType);
                Assert.Equal(5, boss.segments.Count);

                bool hurtWhileShielded = false;
                // Passed to FightUntil, this runs every frame and flags any moment the boss's
                // health is below 15 while a segment remains.
                Action watch = () => hurtWhileShielded |= boss.Health < 15 && boss.segments.Count > 0;
                // While segments remain, FightUntil aims at the last one. The state check after
                // the wait tells the segments dying apart from the stage ending.
                Assert.True(game.FightUntil(() => boss.segments.Count == 0 || game.State != RocketXNA.GameState.Play, 6000, watch));
                Assert.Equal(RocketXNA.GameState.Play, game.State);

                // With the segments gone, the same fight goes on against the boss itself until the
                // stage is won.
                Assert.True(game.FightUntil(() => game.State == RocketXNA.GameState.WinStage, 4000, watch));
                Assert.False(hurtWhileShielded);
                Assert.Empty(RocketXNA.enemies);
                // The score must include at least the boss's value.
                Assert.True(game.Ship.score >= boss.value);
            }
        }

        [Fact]
        public void PowerupTheStageDropsGivesItsEffectToTheShip()
        {
            using (GameSession game = new GameSession(GameSession.NewSaveFolder()))
            {
                // Index 3 is three Rights on the first row of the stage select.
                game.StartStage(3);
                Assert.True(game.Until(() => game.State == RocketXNA.GameState.Play && RocketXNA.enemies.Count > 0, 600));
                Player ship = game.Ship;

                // wait for a powerup that falls within reach before it expires, then steer under it, shooting;
                // the ship's health is kept at 5 meanwhile, so it is not lost and a shield has room to add to it
                Powerup taken = null;
                float boost = 0, energy = 0;
                int cash = 0, frame = 0;
                // The wait ends once the chosen powerup has left the list, for up to 3000 frames.
                Assert.True(game.Until(() => taken != null && !RocketXNA.powerups.Contains(taken), 3000, () =>
                {
                    if (taken == null)
                        taken = RocketXNA.powerups.FirstOrDefault(p => ship.Position.Y - p.Position.Y > Math.Abs(p.Position.X - ship.Position.X) / 4 + 20
                            && p.Lifetime + ship.Position.Y - p.Position.Y < 500);
                    float target = taken != null ? taken.Position.X : ship.Position.X;
                    game.Hold(Keys.Left, target < ship.Position.X - 8);
                    game.Hold(Keys.Right, target > ship.Position.X + 8);
                    // Fire goes down every other frame, and only once a powerup has been chosen.
                    game.Hold(Keys.A, taken != null && frame++ % 2 == 0);
                    ship.Health = 5;
                    // The values are recorded before each frame, so the last record is the one
                    // from just before the pickup and the comparison shows only its effect.
                    boost = ship.BoostSpeed;
                    energy = ship.weaponEnergyReserve;
                    cash = ship.Cash;
                }));

                // Only types 0 to 3 are checked; any other type passes without a check.
                switch (taken.powerupType)
                {
                    case 0: Assert.True(ship.Health > 5); break;
                    case 1: Assert.Equal(cash + 250, ship.Cash); break;
                    // The boost is compared to two decimal places.
                    case 2: Assert.Equal(boost + 0.5f, ship.BoostSpeed, 2); break;
                    case 3: Assert.Equal(energy + 100, ship.weaponEnergyReserve); break;
                }
            }
        }

        [Fact]
        public void ShieldsLessenTheDamageOfAnEnemyShot()
        {
            using (GameSession game = new GameSession(GameSession.NewSaveFolder()))
            {
                game.StartStage(3);
                Assert.True(game.Until(() => game.State == RocketXNA.GameState.Play && RocketXNA.enemies.Count > 0, 600));
                Player ship = game.Ship;

                float[] damage = new float[2];
                int[] shields = { 0, 3 };
                // The same shot is fired twice, with shield 0 and then shield 3, and full health
                // of 15 each time.
                for (int i = 0; i < 2; i++)
                {
                    // Clearing the lists leaves the placed shot as the only thing that can hurt
                    // the ship.
                    RocketXNA.enemies.Clear();
                    RocketXNA.bullets.Clear();
                    ship.currentShield = shields[i];
                    ship.Health = 15;
                    Bullet shot = new Bullet(0, Bullet.bullet_owner.enemy);
                    shot.Position = ship.Position;
                    // The shot is updated once by hand before it joins the list the game runs.
                    shot.Update();
                    RocketXNA.bullets.Add(shot);
                    game.Frame();
                    // The damage is the health lost in the one frame.
                    damage[i] = 15 - ship.Health;
                }

                // a photon blast takes 5% of the shields, the strongest shield keeps off 70% of it
                Assert.Equal(0.75f, damage[0], 3);
                Assert.Equal(0.75f * 0.3f, damage[1], 3);
            }
        }

        [Fact]
        public void PixelCollisionNeedsOverlappingPixelsNotJustBoundingBoxes()
        {
            using (GameSession game = new GameSession(GameSession.NewSaveFolder()))
            {
                // The ship and bullet sprites are taken from the game's sprite table at indices 2
                // and 3.
                Sprite ship = RocketXNA.sprites[2];
                Sprite bullet = RocketXNA.sprites[3];
                // The texture's origin is moved to (0, 0) and then to (200, 200).
                Matrix shipTransform = Matrix.CreateTranslation(new Vector3(-ship.origin, 0)) * Matrix.CreateTranslation(200, 200, 0);
                // This is the axis-aligned box around the transformed texture.
                Rectangle shipRect = RocketXNA.CalculateBoundingRectangle(new Rectangle(0, 0, ship.texture.Width, ship.texture.Height), shipTransform);

                // a bullet turned 45 degrees just off the ship's corner: the boxes overlap, the pixels do not
                Vector2 corner = new Vector2(shipRect.Right, shipRect.Bottom) + new Vector2(5, 5);
                // The bullet is turned about its origin before it is moved to that spot. Its
                // turned box grows, so it reaches back over the ship's box.
                Matrix bulletTransform = Matrix.CreateTranslation(new Vector3(-bullet.origin, 0)) * Matrix.CreateRotationZ(MathHelper.PiOver4) * Matrix.CreateTranslation(new Vector3(corner, 0));
                Rectangle bulletRect = RocketXNA.CalculateBoundingRectangle(new Rectangle(0, 0, bullet.texture.Width, bullet.texture.Height), bulletTransform);
                Assert.True(bulletRect.Intersects(shipRect));
                Assert.False(RocketXNA.IntersectPixels(bulletTransform, bullet.texture.Width, bullet.texture.Height, bullet.textureData,
                    shipTransform, ship.texture.Width, ship.texture.Height, ship.textureData));

                // Appended last, the move of 10 pixels up and left puts the bullet 5 pixels inside
                // the ship's corner, where the pixels overlap.
                bulletTransform *= Matrix.CreateTranslation(-10, -10, 0);
                Assert.True(RocketXNA.IntersectPixels(bulletTransform, bullet.texture.Width, bullet.texture.Height, bullet.textureData,
                    shipTransform, ship.texture.Width, ship.texture.Height, ship.textureData));
            }
        }
    }
}
