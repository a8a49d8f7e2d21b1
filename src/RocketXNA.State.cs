using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using System.Xml.Serialization;

namespace RocketXNA
{
    public partial class RocketXNA : Game
    {
        #region Progression

        public struct StageProgressionData
        {
            public short currentStage;

            public StageProgressionData(int StageNumber)
            {
                // Stage numbers outside the short range do not fit and are truncated by the cast.
                currentStage = (short)StageNumber;
            }
        }
        public static string p1HighscoreString = "";
        #endregion

        #region Highscores

        /// <summary>
        /// The three arrays are parallel. Entry i of PlayerName, Score and Level describe one row,
        /// and each has Count entries.
        /// </summary>
        public struct HighScoreData
        {
            public string[] PlayerName;
            public int[] Score;
            public int[] Level;

            public int Count;

            public HighScoreData(int count)
            {
                PlayerName = new string[count];
                Score = new int[count];
                Level = new int[count];

                Count = count;
            }
        }
        #endregion


        public static bool contentLoaded = false; // need this to call LoadContent() on Content whenever it is swapped out

        public static float offsetY = 0f; 


        public static bool MemoryUnitRemoved = false;
        public static bool DoNotSave = false;

        public static bool storageOpen = false;

        public static bool ProgressionInitRequested = false;
        public static bool ProgressionSaveRequested = false;
        /// <summary>
        /// Unlike the init and save flags, this one starts true, so a load is already pending
        /// before anything sets it.
        /// </summary>
        public static bool ProgressionLoadRequested = true;
        public static string ProgressionFilename = "Progression.settings";


        public static int currentUnlockedStage = 0;
        public static int[] unlockedDemoStages = new int[] { 0, 3, 6, 7, 8, 13 };

        public static bool usingMemoryUnit = false;

        public static bool canViewGlobalScores = false;

        public static bool videoStarted = false;
        public static Vector2 fullScreen = new Vector2();
        #region Player Stuff

        public static string[] playerName = new string[] {
            "Player1",
            "Player2",
            "Player3",
            "Player4"
        };

        public static Texture2D[] playerPic = new Texture2D[4];

        /// <summary>
        /// Rebuild uses entry 0 to choose whose local scores and gamertag to show.
        /// </summary>
        public static PlayerIndex[] controllingPlayer = new PlayerIndex[] {
            PlayerIndex.One,
            PlayerIndex.Two, 
            PlayerIndex.Three, 
            PlayerIndex.Four
        };
        #endregion

        #region Options
        public static bool musicON = true;
        public static bool sfxON = true;
        public static bool rumbleON = true;
        #endregion

        #region Sound Object Instance
        /// <summary>
        /// The one and only sound object that plays every sound in the game
        /// </summary>
        public static SoundLIB Sounds = new SoundLIB("Content\\Audio\\MyGameAudio.xgs", "Content\\Audio\\Wave Bank.xwb", "Content\\Audio\\Sound Bank.xsb");
        #endregion

        #region Scrolling Stage Stuff
        public enum bgState
        {
            Normal,
            hScroll,
            vScroll,
            None
        };

        public enum levelType
        {
            Stationary,
            Scrolling,
            ScrollingBossStage
        };

        public enum levels
        {
            /// <summary>
            /// Numbering starts at 1, so Level20 has the value 20.
            /// </summary>
            Level1 = 1, Level2, Level3, Level4, Level5, Level6, Level7, Level8, Level9, Level10,
            Level11, Level12, Level13, Level14, Level15, Level16, Level17, Level18, Level19, Level20
        };

        /// <summary>
        /// the byte handed to new Enemy(...) for each kind of enemy
        /// </summary>
        public enum enemyTypes
        {
            /// <summary>
            /// Values are explicit. Changing one changes which enemy a given byte produces.
            /// </summary>
            redSlow = 0,
            blueFast = 1,
            purpleComplex = 2,
            greenSpinner = 3,
            redBoss = 4,
            greenBoss = 5,
            purpleBoss = 6,
            blueMine = 7,
            purpleMine = 8,
            greenMine = 9,
            RedfinalBoss = 10
        };

        public static levelType lastLevelType = levelType.Stationary;
        public static levelType currentLevelType = levelType.Stationary;

        public static List<float> Checkpoints = new List<float>();
        /// <summary>
        /// Each entry is one 32-pixel row, and ResetGame uses the count to find the starting scroll
        /// position.
        /// </summary>
        public static List<String> levelData = new List<String>(); //list of files representing each row of a particular stage's level data
        public static float currentYPosition = 0;
        public static float currentScrollSpeed = 0.5f;
        public static float baseScrollSpeed = 1f;

        
        public static bool scrollingBackgroundLoaded = false;
        public static bool scrollingEnemiesLoaded = false;
        public static bool scrollingPowerupsLoaded = false;
        public static bool scrollingBlocksLoaded = false;

        public static float bgTransitionTimer = 0;

        #endregion


        /// <summary>
        /// Keeps track of the state of the game
        /// </summary>
        public enum GameState
        {
            Play,
            Paused,
            WinStage,
            LoseStage,
            WinGame,
            LoseGame,
            MainMenu,
            StoryMode,
            Warp,
            WeaponShop,
            HighScores,
            AreYouSure,
            HowToPlay,
            SplashScreen,
            OptionsScreen,
            PurchaseGame,
            GetControllingPlayer,
            ConfirmScoreReset,
            Credits,
            ConfirmPurchase,
            StageSelectScreen,
            ExtrasScreen,
            None,
        };


        public static float textscale = 1.6664063f;

        public static GameState CurrentGameState = GameState.SplashScreen;

        public static Texture2D menuTexture = null;

        /// <summary>
        /// list of on-screen platforms/blocks
        /// </summary>
        public static List<Block> blocks = new List<Block>();

        /// <summary>
        /// list of all loaded/loadable sprites
        /// </summary>
        public static List<Sprite> sprites = new List<Sprite>();

        /// <summary>
        /// list of all available players
        /// </summary>
        public static List<Player> players = new List<Player>();

        /// <summary>
        /// list of all active enemies
        /// </summary>
        public static List<Enemy> enemies = new List<Enemy>();

        /// <summary>
        /// list of all active bullets fired by player, enemies
        /// </summary>
        public static List<Bullet> bullets = new List<Bullet>();

        /// <summary>
        /// list of all active powerups/items that drop after enemy deaths
        /// </summary>
        public static List<Powerup> powerups = new List<Powerup>();

        //list of particle effects
        public static List<ExplosionParticleSystem> particleSystems = new List<ExplosionParticleSystem>();

        /// <summary>
        /// General function to reset all players and game objects
        /// Used when restarting the game
        /// </summary>
        /// <param name="player"></param>
        private void ResetGame(Player player)
        {
            cheater = false;

            // Only indexes 0 and 1 are reset. ResetPlayer returns early for an index past the end
            // of players, so this is harmless with a single player.
            ResetPlayer(0, true); //Reset ALL of the players
            ResetPlayer(1, true);

            powerups.Clear();
            bullets.Clear();
            enemies.Clear();
            particleSystems.Clear();

            //reset progression
            numberOfenemiesAdded = 0;
            numberOfenemiesKilled = 0;
            numberOfenemiesThisStage = 0;

            // The clock is only restarted when the stage has a time limit. With zero minutes and
            // zero seconds it keeps whatever state it had.
            if ((CurrentLevelMinutes > 0) || (CurrentLevelSeconds > 0))
            {
                gameClock.Reset = true;
                gameClock.Seconds = CurrentLevelSeconds;
                gameClock.Minutes = CurrentLevelMinutes;
                gameClock.Countdown = true;
                gameClock.paused = false;
            }

            // Each row of levelData is 32 pixels tall, and the start position sits one full screen
            // below the last row. For example, 100 rows with a safe height of 720 gives 100 * 32 +
            // 720 = 3920.
            currentYPosition = levelData.Count * 32 + safeBounds.Height;
        }

        /// <summary>
        /// Helper function to reset a player's position and properties
        /// </summary>
        /// <param name="player"></param>
        public void ResetPlayer(int playerIDX, bool resetALL)
        {
            // An index past the last player leaves everything unchanged.
            if (playerIDX > (players.Count - 1))
                return;

            // Score, lives, weapon, cash and statistics are restored only on a full reset. Without
            // it, only the position, speeds, shield graphics and health below are restored.
            if (resetALL)
            {
                players[playerIDX].ContinueCounter = 0;

                players[playerIDX].score = 0;
                players[playerIDX].Lives = 3;
                players[playerIDX].currentWeapon = 14;
                players[playerIDX].currentShield = 0;
                players[playerIDX].Continues = 3;


                players[playerIDX].Cash = 1000;
                players[playerIDX].weaponEnergyReserve = 50.0F;
                
                players[playerIDX].shotsFired = 0;
                players[playerIDX].shotsMissed = 0;
            }

            players[playerIDX].ShieldGraphics = null;
            players[playerIDX].MoveSpeed = 0;
            players[playerIDX].BoostSpeed = 0;
            players[playerIDX].Health = 15f; //starting "health" so the player can fall off the map and have enough health for an over-powered powerup to kill/destroy them!
            // Centres the player in the safe area. For example, X = 64 and Width = 1152 gives 64 +
            // 576 = 640.
            players[playerIDX].Position.X = safeBounds.X + (safeBounds.Width / 2);
            // Puts the sprite's bottom edge on the safe height. For example, a height of 720 and a
            // 64-pixel texture gives 720 - 32 = 688. This needs a valid SpriteRef with a loaded
            // texture.
            players[playerIDX].Position.Y = safeBounds.Height - (sprites[players[playerIDX].SpriteRef].texture.Height / 2);
        }
        
        /// <summary>
        /// check a bullet has collided with the screen-scrolling walls/blocks
        /// </summary>
        /// <param name="bullet"></param>
        /// <returns></returns>
        public bool CheckWallCollisions(Bullet bullet)
        {
            for (int i = 0; i < blocks.Count; i++)
            {
                // When scrolling blocks are not loaded, nothing can match and the method returns
                // false even if blocks holds entries.
                if (scrollingBlocksLoaded)
                {
                    Rectangle blockrect;
                    // Blocks are taken as 32x32, the same height as one level row.
                    blockrect = new Rectangle((int)blocks[i].position.X, (int)blocks[i].position.Y, 32, 32);

                    if (blockrect.Intersects(bullet.rect))  //1st layer detection, idea is to use Rectangle to determine what needs parsing pixel by pixel
                    {
                        // The sprite's origin is moved to the block's position with zero rotation.
                        // The pixel test therefore treats position as the origin point, while the
                        // 32x32 rectangle above treats it as the top-left corner.
                        Matrix blockTransform = Matrix.CreateTranslation(new Vector3(-sprites[blocks[i].spriteRef].origin, 0.0f)) *
                            Matrix.CreateRotationZ(0) *
                            Matrix.CreateTranslation(new Vector3(blocks[i].position, 0.0f));

                        if (IntersectPixels(blockTransform,
                            sprites[blocks[i].spriteRef].texture.Width, sprites[blocks[i].spriteRef].texture.Height,
                            sprites[blocks[i].spriteRef].textureData,
                            bullet.transform,
                            sprites[bullet.SpriteRef].texture.Width, sprites[bullet.SpriteRef].texture.Height,
                            sprites[bullet.SpriteRef].textureData))
                        {
                            // The first block whose pixels overlap ends the search.
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// check whether an exploding bomb's blast radius reaches the first player
        /// </summary>
        /// <param name="bullet"></param>
        /// <returns></returns>
        bool bombCollision(Bullet bullet)
        {
            // Only players[0] is tested, so players must not be empty. A bomb counts only while it
            // is exploding, and a distance equal to the radius is a hit.
            if (!bullet.isBomb)
                return false;
            else if (!bullet.bombExploding)
                return false;
            else if (Vector2.Distance(players[0].Position, bullet.Position) <= bullet.bombRadius)
            return true;

            return false;
        }

        /// <summary>
        /// Determines if there is overlap of the non-transparent pixels
        /// between two sprites.
        /// </summary>
        /// <param name="rectangleA">Bounding rectangle of the first sprite</param>
        /// <param name="dataA">Pixel data of the first sprite</param>
        /// <param name="rectangleB">Bouding rectangle of the second sprite</param>
        /// <param name="dataB">Pixel data of the second sprite</param>
        /// <returns>True if non-transparent pixels overlap; false otherwise</returns>
        public static bool IntersectPixels(Rectangle rectangleA, Color[] dataA, Rectangle rectangleB, Color[] dataB)
        {
            // Find the bounds of the rectangle intersection
            int top = Math.Max(rectangleA.Top, rectangleB.Top);
            int bottom = Math.Min(rectangleA.Bottom, rectangleB.Bottom);
            int left = Math.Max(rectangleA.Left, rectangleB.Left);
            int right = Math.Min(rectangleA.Right, rectangleB.Right);

            // Check every point within the intersection bounds
            for (int y = top; y < bottom; y++)
            {
                for (int x = left; x < right; x++)
                {
                    // Get the color of both pixels at this point
                    Color colorA = dataA[(x - rectangleA.Left) +
                                         (y - rectangleA.Top) * rectangleA.Width];
                    Color colorB = dataB[(x - rectangleB.Left) +
                                         (y - rectangleB.Top) * rectangleB.Width];

                    // If both pixels are not completely transparent,
                    if (colorA.A != 0 && colorB.A != 0)
                    {
                        // then an intersection has been found
                        return true;
                    }
                }
            }

            // No intersection found
            return false;
        }

        /// <summary>
        /// Determines if there is overlap of the non-transparent pixels
        /// between two sprites.
        /// </summary>
        /// <param name="transformA">World transform of the first sprite.</param>
        /// <param name="widthA">Width of the first sprite's texture.</param>
        /// <param name="heightA">Height of the first sprite's texture.</param>
        /// <param name="dataA">Pixel color data of the first sprite.</param>
        /// <param name="transformB">World transform of the second sprite.</param>
        /// <param name="widthB">Width of the second sprite's texture.</param>
        /// <param name="heightB">Height of the second sprite's texture.</param>
        /// <param name="dataB">Pixel color data of the second sprite.</param>
        /// <returns>True if non-transparent pixels overlap; false otherwise</returns>
        public static bool IntersectPixels(Matrix transformA, int widthA, int heightA, Color[] dataA,
                                           Matrix transformB, int widthB, int heightB, Color[] dataB)
        {
            // Calculate a matrix which transforms from A's local space into
            // world space and then into B's local space
            Matrix transformAToB = transformA * Matrix.Invert(transformB);

            // When a point moves in A's local space, it moves in B's local space with a
            // fixed direction and distance proportional to the movement in A.
            // This algorithm steps through A one pixel at a time along A's X and Y axes
            // Calculate the analogous steps in B:
            Vector2 stepX = Vector2.TransformNormal(Vector2.UnitX, transformAToB);
            // Every pixel of A is visited, so the cost is widthA * heightA whatever B's size.
            // Pixels of A that map outside B are skipped rather than failing.
            Vector2 stepY = Vector2.TransformNormal(Vector2.UnitY, transformAToB);

            // Calculate the top left corner of A in B's local space
            // This variable will be reused to keep track of the start of each row
            Vector2 yPosInB = Vector2.Transform(Vector2.Zero, transformAToB);

            // For each row of pixels in A
            for (int yA = 0; yA < heightA; yA++)
            {
                // Start at the beginning of the row
                Vector2 posInB = yPosInB;

                // For each pixel in this row
                for (int xA = 0; xA < widthA; xA++)
                {
                    // Round to the nearest pixel
                    int xB = (int)Math.Round(posInB.X);
                    // Rounding maps each step to the nearest texel of B. Under scaling, some
                    // texels of B can be skipped or visited twice.
                    int yB = (int)Math.Round(posInB.Y);

                    // If the pixel lies within the bounds of B
                    if (0 <= xB && xB < widthB &&
                        0 <= yB && yB < heightB)
                    {
                        // Get the colors of the overlapping pixels
                        Color colorA = dataA[xA + yA * widthA];
                        Color colorB = dataB[xB + yB * widthB];

                        // If both pixels are not completely transparent,
                        if (colorA.A != 0 && colorB.A != 0)
                        {
                            // then an intersection has been found
                            return true;
                        }
                    }

                    // Move to the next pixel in the row
                    posInB += stepX;
                }

                // Move to the next row
                yPosInB += stepY;
            }

            // No intersection found
            return false;
        }

        /// <summary>
        /// Calculate the smallest rectangle that the given rectangle fits in after transformation
        /// </summary>
        /// <param name="rectangle">Rectangle to fit</param>
        /// <param name="transform">Transformation to apply to rectangle</param>
        /// <returns>bounding rectangle around the transformed input rectangle </returns>
        public static Rectangle CalculateBoundingRectangle(Rectangle rectangle, Matrix transform)
        {
            // Get all four corners in local space
            Vector2 leftTop = new Vector2(rectangle.Left, rectangle.Top);
            Vector2 rightTop = new Vector2(rectangle.Right, rectangle.Top);
            Vector2 leftBottom = new Vector2(rectangle.Left, rectangle.Bottom);
            Vector2 rightBottom = new Vector2(rectangle.Right, rectangle.Bottom);

            // Transform all four corners into work space
            Vector2.Transform(ref leftTop, ref transform, out leftTop);
            Vector2.Transform(ref rightTop, ref transform, out rightTop);
            Vector2.Transform(ref leftBottom, ref transform, out leftBottom);
            Vector2.Transform(ref rightBottom, ref transform, out rightBottom);

            // Find the minimum and maximum extents of the rectangle in world space
            Vector2 min = Vector2.Min(Vector2.Min(leftTop, rightTop), Vector2.Min(leftBottom, rightBottom));
            Vector2 max = Vector2.Max(Vector2.Max(leftTop, rightTop), Vector2.Max(leftBottom, rightBottom));

            // Return that as a rectangle
            return new Rectangle((int)min.X, (int)min.Y, (int)(max.X - min.X), (int)(max.Y - min.Y));
        }

        /// <summary>
        /// This throws when no HighscoreComponent is registered in Global.Components. Each call
        /// adds another handler, so calling it twice makes every change rebuild twice.
        /// </summary>
        public void InitOnlineHighscores()
        {
            hsc_ = HighscoreComponent.Find<IGameComponent>(
                Global.Components,
                FilterHighscore) as HighscoreComponent;

            if (hsc_ == null)
                throw new System.InvalidOperationException(
                    "You must have initialized the highscore component to use HighscoreScreen.");

            hsc_.HighscoresChanged +=
                new HighscoresChanged(hsc_HighscoresChanged);
        }

        private void Rebuild()
        {
            // Resetting offsetY starts the rebuilt list scrolled to the top.
            offsetY = 0;
            // Any previous texts are disposed before they are replaced. instructions_ is assumed
            // to exist whenever data_ does, since both are created together below.
            if (data_ != null)
            {
                foreach (Text t in data_)
                    if (t != null)
                        t.Dispose();
                instructions_.Dispose();
            }

            // data_ and highscores both have 50 slots, so cnt must stay within 0..50 for the loop
            // below.
            data_ = new Text[50];
            instructions_ = TextManager.Global.NewText(
                showingOwn_ ? "Local highscores" : "Global highscores",
                new Vector2(150,150));
            instructions_.Visible = true;

            Highscore[] highscores = new Highscore[50];
            int cnt;
            // Local scores are those of controllingPlayer[0] only. Global scores take every entry
            // the component returns.
            if (showingOwn_)
                cnt = hsc_.GetHighscores(
                    highscores,
                    controllingPlayer[0],
                    HighscoreType.GENERAL);
            else
                cnt = hsc_.GetHighscores(highscores);

            string own =
                HighscoreComponent.NameFromPlayer(
                controllingPlayer[0]);
            // Rows are 30 pixels apart from y = 250. For example, row 0 is at 250 and row 49 at
            // 1720.
            for (int i = 0; i != cnt; ++i)
            {
                data_[i] = TextManager.Global.NewText(
                    String.Format(
                        "{0} - {1}  ({2} {3})",
                        highscores[i].Gamer,
                        highscores[i].Score,
                        highscores[i].When,
                        highscores[i].Message),
                    new Vector2(150, 250 + (i * 30)),
                    highscores[i].Gamer == own ? Color.Yellow : Color.White,
                    LeaderboardFont);
                data_[i].Visible = true;
            }
        }

        private void hsc_HighscoresChanged(HighscoreComponent sender, Highscore highestScore)
        {
            Rebuild();
        }

        protected static bool FilterHighscore(IGameComponent gc)
        {
            return gc is HighscoreComponent;
        }

        /// <summary>
        /// Gets the gamer for the current index
        /// </summary>
        /// <param name="player"></param>
        /// <returns></returns>
        public static string NameFromPlayer(PlayerIndex player)
        {
            // This text is returned when no signed-in gamer uses that index. If several match, the
            // first one wins.
            string retVal = "* Not Signed In *";

            foreach (SignedInGamer g in Gamer.SignedInGamers)
            {
                if (g.PlayerIndex == player)
                {
                    retVal = g.Gamertag;
                    break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// determines whether the player signed in can buy the game
        /// </summary>
        /// <param name="player"></param>
        /// <returns></returns>
        public static bool CanPlayerBuyGame(PlayerIndex player)
        {
            // The indexer yields null when nobody is signed in at that index, so the null check
            // must come before any member access.
            SignedInGamer sig = SignedInGamer.SignedInGamers[player];
            if (sig == null)
                return false;
            if (!sig.IsSignedInToLive)
                return false;
            // A local profile is refused before its privileges are read. A Live profile still
            // needs purchase rights.
            return sig.Privileges.AllowPurchaseContent;
        }

        /// <summary>
        /// determines whether the player is signed in to Live and can view online scores
        /// </summary>
        /// <param name="player"></param>
        /// <returns></returns>
        public static bool CanPlayerViewLiveScores(PlayerIndex player)
        {
            SignedInGamer sig = SignedInGamer.SignedInGamers[player];
            if (sig == null)
                return false;
            // Being signed in to Live is the only requirement. No privilege is checked here.
            if (!sig.IsSignedInToLive)
                return false;
            return true;
        }
    }
}
