/*
 * Moves the game from one stage to the next. AdvanceLevel first wipes the per-stage state held in
 * fields of the shared RocketXNA game object. It then picks the new CurrentLevel from the
 * stage-select choice, from the trial list of unlocked demo stages, or by a plain increment. A
 * single switch then configures that stage: enemy count and kinds, background textures and
 * animations, story sequence, next game state, and a music track that is loaded and left paused.
 * Scrolling stages are built from arrays of text rows copied into levelData, reversed, and scanned
 * for 'P' cells whose row index becomes a checkpoint height in Checkpoints.
 */
using System;
using System.Xml.Serialization;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

using SpriteSheetRuntime;

#region Rocket

namespace RocketXNA
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class RocketXNA : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Runs once per stage change and returns nothing; all results are left in fields for the
        /// update and draw code to read. players must hold at least one entry, because players[0]
        /// is used without a count check. Order matters. The finished level's values (CurrentLevel
        /// for the win sound, startingFromStageSelect for the screen choice and the save check) are
        /// read before they are overwritten. The level switch runs after all the resets, so its
        /// per-stage values replace the defaults set above it.
        /// </summary>
        public void AdvanceLevel()
        {
            //reset checkpoint countdown variables
            Checkpoint_CountdownString = "";
            // The countdown text, counter and last checkpoint index are cleared so no countdown
            // from the finished stage carries over. Checkpoint_Counter is written a second time at
            // the very end of the method, once the switch has settled the new level type.
            Checkpoint_Counter = 0;
            last_Checkpoint = 0;
            // This flag goes back to true together with a zeroed animation position, so checkpoint
            // tracking starts each stage as though no checkpoint had yet been reached.
            Checkpoint_NeedNextPosition = true;
            Checkpoint_animationPosition = new Vector2(0, 0); //clear position

            //clear the background to black
            GraphicsDevice.Clear(Color.Black);

            //set background/background animation variables to null
            backgroundExtraAnim1 = null;
            // All three static extras and the animated extra are nulled here. Only some cases give
            // them values again: levels 8, 13 and 19 load the animation, and levels 9 to 11, 14
            // and 15 load backgroundExtra1. backgroundExtra2 and backgroundExtra3 are never
            // assigned in this method, so after every call they are null.
            backgroundExtra1 = null;
            backgroundExtra2 = null;
            backgroundExtra3 = null;
            // Cleared on every transition, including into stationary stages, so a scrolling
            // background left over from the previous stage is not treated as loaded for the new
            // one.
            scrollingBackgroundLoaded = false;

            // The type of the stage just finished is kept in lastLevelType before currentLevelType
            // falls back to Stationary. Only the Level7, Level12, Level16 and Level17 cases change
            // it again, so every other stage is stationary.
            lastLevelType = currentLevelType;
            currentLevelType = levelType.Stationary;
            // Emptied for every stage. Stationary and boss stages therefore run with an empty
            // levelData, and only the scrolling cases fill it again.
            levelData.Clear();

            // The scroll position starts at zero for every stage. Player scale returns to 1
            // because the three scrolling cases shrink player 0 to 0.5, and that value would
            // otherwise carry into the next stage.
            currentYPosition = 0;
            players[0].Scale = 1f;
            // Both players start each stage at 15 health. The second player is touched only when
            // the list holds more than one entry, so a one-player list is never indexed past its
            // end here.
            players[0].Health = 15;
            if(players.Count > 1)
                players[1].Health = 15;

            // The background effect state and its timer are reset, so a transition effect running
            // at the end of the last stage does not continue into the new one.
            currentBGstate = bgState.Normal;
            bgTransitionTimer = 0;
            // Stop ends the previous stage's song. MusicReady and MusicPlaying both start false,
            // and only the musicON branches inside the switch set MusicReady back to true. When
            // music is off, or for Level20 and the default branch, both flags stay false.
            MediaPlayer.Stop();
            MusicReady = false;
            MusicPlaying = false;

            // This test runs before CurrentLevel changes, so it refers to the stage just left.
            // With CurrentLevel 0 or below no win sound plays, and sfxON turns it off entirely.
            if (CurrentLevel > 0 && sfxON)
                Sounds.PlaySound("Win");//victory sound

            // A stage picked from the stage select skips the WinStage screen. Otherwise WinStage
            // is set here, and the switch can still replace it: the Level1 case writes StoryMode
            // and the default branch writes WinGame.
            if (!startingFromStageSelect)
            {
                CurrentGameState = GameState.WinStage;
            }

            //if trial mode
            //else normal mode
            if (Guide.IsTrialMode)
            {
                // In trial mode, levels are taken from unlockedDemoStages, an array of playable
                // level numbers indexed by currentDemoStage, instead of counting up one level at a
                // time.
                if (startingFromStageSelect) //if we're coming here from selecting a trial level
                {
                    CurrentLevel = selectedLevel;
                    for (int i = 0; i < unlockedDemoStages.Length; i++)
                    {
                        if (unlockedDemoStages[i] == CurrentLevel)
                        {
                            currentDemoStage = i;
                            // The loop stops at the first match, so if a level number appeared
                            // twice in the array, the lower index would be used.
                            break;
                        }
                    }
                    // After a match this writes back the same value. Its effect only shows when
                    // nothing matched, because then CurrentLevel comes from the previous
                    // currentDemoStage and not from selectedLevel.
                    CurrentLevel = unlockedDemoStages[currentDemoStage];
                }
                else
                {
                    //if there are still more levels to play
                    if (currentDemoStage <= unlockedDemoStages.Length - 1)
                    {
                        // Using the same three-entry array: finishing index 1 moves to index 2,
                        // and CurrentLevel becomes 8. Finishing index 2 moves to 3, which fails
                        // the inner bound test, so CurrentLevel is left as it was and the check
                        // below ends the trial run.
                        currentDemoStage++;

                        if (currentDemoStage <= unlockedDemoStages.Length - 1)
                            CurrentLevel = unlockedDemoStages[currentDemoStage];

                    }
                }

                // Once past the last demo stage, both indices are set to -1. That makes the switch
                // value CurrentLevel + 1 equal 0, so the trial run does not wrap around to another
                // demo stage.
                if (currentDemoStage >= unlockedDemoStages.Length)
                {
                    currentDemoStage = -1;
                    CurrentLevel = -1;
                }
            }
            else
            {
                // In the full game, the stage select sets the level directly. A normal finish adds
                // one with no upper limit here; any resulting value that matches no case goes to
                // the default branch, which ends the game.
                if (startingFromStageSelect) //if we're coming here from the stage select
                {
                    CurrentLevel = selectedLevel;
                }
                else
                {
                    CurrentLevel++; 
                }
            }
            // A save is requested only when the new level number is above currentUnlockedStage and
            // the player did not come from the stage select. For example, currentUnlockedStage 5
            // and a new CurrentLevel 6 set ProgressionSaveRequested, while replaying up to level 3
            // from the select does not. The trial end value of -1 never passes the test.
            if (currentUnlockedStage < CurrentLevel && !startingFromStageSelect)
                ProgressionSaveRequested = true;

            // This flag is cleared only after its last read above. The next call therefore counts
            // as an ordinary stage finish unless the flag is set true again before it.
            startingFromStageSelect = false;
            // Both enemy tallies restart at zero, so the per-stage target in
            // numberOfenemiesThisStage is measured against this stage's kills and spawns only.
            numberOfenemiesKilled = 0;
            numberOfenemiesAdded = 0;

            // This is the default limit on enemies on screen at once. Only the Level17 case
            // changes it, lowering it to 1; every other stage runs with 5.
            maxEnemiesOnscreen = 5;

            // The clock is flagged for reset, and the minute and second counters are zeroed
            // directly, so the time shown for the new stage starts from zero.
            gameClock.Reset = true;
            CurrentLevelMinutes = 0;
            CurrentLevelSeconds = 0;

            // Blocks, enemies, powerups and bullets from the finished stage are removed before the
            // new stage adds its own, so no object outlives its stage.
            blocks.Clear();
            enemies.Clear();
            powerups.Clear();
            bullets.Clear();

            // Particle effects still running from the last stage are dropped as well.
            particleSystems.Clear();

            // The story name is blanked for every stage. Only the eight cases that create a
            // StoryTeller set it again, so any other stage leaves it empty while curStory keeps
            // its previous object.
            curStoryName = "";

            // The switch key is CurrentLevel + 1, so a CurrentLevel of n loads the levels constant
            // whose value is n + 1. A trial end value of -1 gives 0. Each case sets only the
            // fields it needs; fields it leaves out keep the values from the resets above or from
            // the previous stage.
            switch (CurrentLevel + 1)
            {
                // The opening stage has five enemies of two kinds and the intro story. It is one
                // of only two branches that write CurrentGameState directly (the other is
                // default). The StoryMode value replaces the WinStage value set above, while the
                // remaining cases record their follow-on state in NextGameState.
                case (int)levels.Level1:
                    numberOfenemiesThisStage = 5;
                    CurrentLevelEnemyTypes = new int[] { (int)enemyTypes.redSlow, (int)enemyTypes.blueFast };
                    curStory = new StoryTeller(Story_Intro);
                    curStoryName = "Story_Intro";
                    CurrentGameState = GameState.StoryMode;

                    // The stationary background for the first three stages. Level2 and Level3 load
                    // the same asset name again.
                    backgroundTexture = Content.Load<Texture2D>("Background1");

                    if (musicON)
                    {
                        // The song is loaded through the content pipeline, started, and paused at
                        // once, so it sits cued and not audible. MusicReady records that a track
                        // is waiting. All cases with music repeat this three-step pattern with
                        // their own song name.
                        BackgroundMusic = Content.Load<Song>(@"Music\SpacedOut");
                        MediaPlayer.Play(BackgroundMusic);
                        // Pausing straight after Play leaves MediaPlayer holding this song in the
                        // paused state, and MusicPlaying stays false from the reset above.
                        MediaPlayer.Pause();
                        MusicReady = true;
                    }

                    break;

                // Same two enemy kinds as the first stage, now seven to defeat. There is no story
                // here, so the follow-on state goes straight to Play and curStory keeps the intro
                // object.
                case (int)levels.Level2:
                    numberOfenemiesThisStage = 7;
                    CurrentLevelEnemyTypes = new int[] { (int)enemyTypes.redSlow, (int)enemyTypes.blueFast };

                    if (musicON)
                    {
                        BackgroundMusic = Content.Load<Song>(@"Music\SpacedOut");
                        MediaPlayer.Play(BackgroundMusic);
                        MediaPlayer.Pause();
                        MusicReady = true;
                    }

                    // Only NextGameState is set here; CurrentGameState remains as the code above
                    // left it (WinStage, or unchanged after a stage select).
                    NextGameState = GameState.Play;
                    backgroundTexture = Content.Load<Texture2D>("Background1");

                    break;

                // Third stage: still the two starting enemy kinds, now ten to defeat, with the
                // first background and music track again.
                case (int)levels.Level3:
                    numberOfenemiesThisStage = 10;
                    CurrentLevelEnemyTypes = new int[] { (int)enemyTypes.redSlow, (int)enemyTypes.blueFast };

                    if (musicON)
                    {
                        BackgroundMusic = Content.Load<Song>(@"Music\SpacedOut");
                        MediaPlayer.Play(BackgroundMusic);
                        MediaPlayer.Pause();
                        MusicReady = true;
                    }

                    NextGameState = GameState.Play;
                    backgroundTexture = Content.Load<Texture2D>("Background1");

                    break;

                // Five enemies of a new pair of kinds, the outro story, and showWeaponsShop turned
                // on. This method never sets that flag to false, so once set here it stays true
                // into later stages.
                case (int)levels.Level4:
                    numberOfenemiesThisStage = 5;
                    CurrentLevelEnemyTypes = new int[] { (int)enemyTypes.purpleComplex, (int)enemyTypes.greenSpinner };
                    curStory = new StoryTeller(Story_Outro);
                    curStoryName = "Story_Outro";
                    // With a story attached, the follow-on state is StoryMode rather than Play,
                    // and curStoryName matches the StoryTeller just created.
                    NextGameState = GameState.StoryMode;
                    showWeaponsShop = true;
                    // Levels 4 to 6 use the second background; this is the first stage that plays
                    // the Endure track.
                    backgroundTexture = Content.Load<Texture2D>("Background2");

                    if (musicON)
                    {
                        BackgroundMusic = Content.Load<Song>(@"Music\Endure");
                        MediaPlayer.Play(BackgroundMusic);
                        MediaPlayer.Pause();
                        MusicReady = true;
                    }

                    break;

                // Ten enemies of the same pair of kinds as Level4, with the same background and
                // track and no story.
                case (int)levels.Level5:
                    numberOfenemiesThisStage = 10;
                    CurrentLevelEnemyTypes = new int[] { (int)enemyTypes.purpleComplex, (int)enemyTypes.greenSpinner };

                    if (musicON)
                    {
                        BackgroundMusic = Content.Load<Song>(@"Music\Endure");
                        MediaPlayer.Play(BackgroundMusic);
                        MediaPlayer.Pause();
                        MusicReady = true;
                    }

                    NextGameState = GameState.Play;
                    backgroundTexture = Content.Load<Texture2D>("Background2");

                    break;

                // Twenty-five enemies of the same pair of kinds, the largest count of the stages
                // that use the second background.
                case (int)levels.Level6:
                    numberOfenemiesThisStage = 25;
                    CurrentLevelEnemyTypes = new int[] { (int)enemyTypes.purpleComplex, (int)enemyTypes.greenSpinner };

                    if (musicON)
                    {
                        BackgroundMusic = Content.Load<Song>(@"Music\Endure");
                        MediaPlayer.Play(BackgroundMusic);
                        MediaPlayer.Pause();
                        MusicReady = true;
                    }

                    NextGameState = GameState.Play;
                    backgroundTexture = Content.Load<Texture2D>("Background2");

                    break;

                // First scrolling stage. The player's scale is halved, and this case does not set
                // numberOfenemiesThisStage or CurrentLevelEnemyTypes, so those fields keep the
                // previous stage's values.
                case (int)levels.Level7:
                    players[0].Scale = 0.5f;

                    // These three flags are cleared so the enemies, powerups and blocks for this
                    // map count as not yet loaded when the stage starts.
                    scrollingEnemiesLoaded = false;
                    scrollingPowerupsLoaded = false;
                    scrollingBlocksLoaded = false;

                    // Setting Scrolling here is what makes the last statement of the method give
                    // Checkpoint_Counter 5 for this stage. currentYPosition was already zeroed
                    // above and is zeroed again.
                    currentLevelType = levelType.Scrolling;
                    currentYPosition = 0;

                    // Two scroll layers are loaded, and the third is null. Each previous*
                    // reference is set to the same object as its current one, so both sets agree
                    // at the start of the stage.
                    backgroundScrollingTexture = Content.Load<Texture2D>("Background5");
                    backgroundScrollingTexture2 = Content.Load<Texture2D>("StarFieldGreenV");
                    backgroundScrollingTexture3 = null;
                    previousBackgroundScrollingTexture = backgroundScrollingTexture;
                    previousBackgroundScrollingTexture2 = backgroundScrollingTexture2;
                    previousBackgroundScrollingTexture3 = backgroundScrollingTexture3; 

                    // The list is cleared directly before the rows are copied in, so it holds only
                    // this map.
                    levelData.Clear();

                    // Map rows are written top to bottom as they read in the source; each string
                    // is one row and each character one cell. Rows differ in length, and each loop
                    // below uses the row's own Length, so no fixed width is assumed. Within this
                    // method only 'P' has a meaning; every other character is copied into
                    // levelData unchanged.
                    string[] levelDataStrings7 = new string[] {

                        "      AAAAAAAAAAAAAAAAAAAAAAAAAAA  ",
                        "                                   ",
                        "                   4               ",
                        "          AAAAAAAAAAAAAAAAAAA       ",
                        "                                   ",
                        "                                   ",
                        "                AAAAAAA            ",
                        "                                   ",
                        "                                   ",
                        "          D   D      E   E         ",
                        "           D D        E E          ",
                        "            D    1     E           ",
                        "           D D        E E          ",
                        "          D   D      E   E         ",
                        "                 1                 ",
                        "                                   ",
                        "               G   G               ",
                        "                G G                ",
                        "                 G                 ",
                        "                G G                ",
                        "               G   G               ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "CCCCCCCCCCCCCCCC     CCCCCCCCCCCCCCCCCC",
                        "CCCCCCCCCCCCCCCC     CCCCCCCCCCCCCCCCCC",
                        "                              3    ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "BBBBBBBBBBBBBBB                    ",
                        "BBBBBBBBBBBBBBB      BBBBBBB       ",
                        "         1                         ",
                        "                                   ",
                        "          E   E        D   D       ",
                        "           E E          D D        ",
                        "            E            D         ",
                        "           E E          D D        ",
                        "          E   E        D   D       ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "            CCCCCCCCC              ",
                        "            CCCCCCCCC              ",
                        "             1 CC      F   F       ",
                        "               CC       F F        ",
                        "               CC        G         ",
                        "               CC       G G        ",
                        "               CC      G   G       ",
                        "               CC                  ",
                        "               CC                  ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "           AAA     AAA    AAAAAAAAAAAAA",
                        "           AAA     AAA    AAAAAAAAAAAAA",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "BBBBBBBBBBBBBBBBBBB    D   E       ",
                        "BBBBBBBBBBBBBBBBBBB     F F        ",
                        "                         C  1      ",
                        "                        G G        ",
                        "                       D   E       ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "BBBBBBBBBBBBBBBBBBBBBBBBB          ",
                        "                                   ",
                        "                           BBB     ",
                        "                                   ",
                        "                                 BBBBBB  ",
                        "                                BBBBBBB  ",
                        "            BBBBBBBBBBBBBBBBBBBBBBBBBBB",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "          BBBBBBBBBBBBBBBBB        ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "        1                          ",
                        "      EE   CCC    DCE    CCC   DD  ",
                        "      EE   CCC    DCE    CCC   DD  ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "              DFE     DFE          ",
                        "              DGE     DGE          ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "           CCC    CCC     CCC      ",
                        "           CCE    CGC     DCC      ",
                        "                                   ",
                        "                                   ",
                        "AAAAAAAAAAAAAAD         EAAAAAAAAAAAAAA",
                        "                              1    ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "            BFB          BFB       ",
                        "           DBBBE        DBBBE      ",
                        "            BGB          BGB       ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                    P               ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "      CCCCCC   CCCCCCCCCCCCCCCCCCCCCCCC",
                        "      CCCCCC 4 CCCCCCCCCCCCCCCCCCCCCCCC",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "CCCCCCCCCCCCCCCCCCEE   CCCCCCCCCCCCCCCC",
                        "CCCCCCCCCCCCCCCCCCEE   CCCCCCCCCCCCCCCC",
                        "                                   ",
                        "           HHH                         ",
                        "           H4H                         ",
                        "           HHH                         ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                AAAAAAAAAAAAAAAAAAAAAAA",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "           1                       ",
                        "          AAAAAAAAAAAAA            ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "AAAAAAAAAAAAAAAAAAAAAAA            ",
                        "AAAAAAAAAAAAAAAAAAAAAAA            ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "               DDDDAAAAAAAAAAAAAAAAAAAA",
                        "               DDDDAAAAAAAAAAAAAAAAAAAA",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "AAAAAAAAAAAAAAAAAAAAAAAA           ",
                        "AAAAAAAAAAAAAAAAAAAAA              ",
                        "                                   ",
                        "                           E   E       ",
                        "                  3         E E        ",
                        "                B   B        E         ",
                        "                 B B        E E        ",
                        "                  B        E   E       ",
                        "                 B B                   ",
                        "                B   B            1     ",
                        "                           B   B  ",
                        "                            B B   ",
                        "     E   E                   B    ",
                        "      E E                   B B   ",
                        "       E                   B   B  ",
                        "      E E                         ",
                        "     E   E                        ",
                        "                                   ",
                        "                                   ",
                        "                D   D              ",
                        "                 D D               ",
                        "                  D                ",
                        "                 D D               ",
                        "                D   D   G   G      ",
                        "       HHH               G G       ",
                        "       H4H                G        ",
                        "       HHH               G G       ",
                        "                        G   G      ",
                        "                                   ",
                        "                                   ",
                        "                            HHH   ",
                        "         D   D              H4H   ",
                        "          D D               HHH   ",
                        "           D                      ",
                        "          D D                     ",
                        "         D   D                    ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "           CCCCCCCCCCCCCCCCCCCCCCCCCCCC",
                        "                     3             ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "           CCCCCCCCCCCCCCCCCC      ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                    P               ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "AAAAAAAAAAAAAAAAAAAAAA             ",
                        "AAAAAAAAAAAAAAAAAAAAAA             ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                        AAAAA      ",
                        "                        AAAAA      ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "            BBBBBBBBBB             ",
                        "            BBBBBBBBBB             ",
                        "               1    BB             ",
                        "                    BB             ",
                        "          BB        BB             ",
                        "          BB        BB             ",
                        "          BB        BBBBBBBBBBBBBBBBBBB",
                        "          BB        BBBBBBBBBBBBBBBBBBB",
                        "          BB                    1  ",
                        "          BB                       ",
                        "          BBBBB       BBBBBBB      ",
                        "          BBBBB       BBBBBBB      ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "AAAAAAAAAAAAAAAAAAAA               ",
                        "AAAAAAAAAAAAAAAAAAAA               ",
                        "                   3               ",
                        "                   AAAAAAAAA       ",
                        "                   AAAAAAAAA       ",
                        "          DFE                      ",
                        "          DGE                      ",
                        "                                   ",
                        "                             AAAAAAAAAA",
                        "              AAAAAAAAAA     AAAAAAAAAA",
                        "              AAAAAAAAAA           ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "AAAAAAAAAAAAAAAAAAAAA     AAAAAAAAAAAAA",
                        "AAAAAAAAAAAAAAAAAAAAA     AAAAAAAAAAAAA",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "      AAA       AAAAAAAAA     AAAAAAAAA",
                        "      AAA       AAAAAAAAA 4   AAAAAAAAA",
                        "                                   ",
                        "                                   ",
                        "                    P               ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                  ",
                        "                                   ",
                        "AAAAAAAAAAAAAAAEE     AAAAAAAAAAAAAAAAA",
                        "AAAAAAAAAAAAAAAAA     DDDAAAAAAAAAAAAAA",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                 CCCCCCCCCCCCCC        ",
                        "                                   ",
                        "                                   ",
                        "                    CCCCCCCC           ",
                        "                                   ",
                        "                                   ",
                        "           HHH        CCCC             ",
                        "           H4H                         ",
                        "           HHH                         ",
                        "                                   ",
                        "                            CCCCCCCCCCC",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "          CCCCCCCCCC                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                         CCCCCCCCCCCCCC",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                   FFFFF               ",
                        "                   DDFEE               ",
                        "                   DD1EE               ",
                        "                   DD1EE               ",
                        "                   DDGEE               ",
                        "                   GGGGG               ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                     CCCC              ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                       CCCCC       ",
                        "                                   ",
                        "                                 HHH   ",
                        "                                 H1H   ",
                        "              CCCCCCCC           HHH   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                     CCCCCC            ",
                        "                                   ",
                        "                                   ",
                        "           HHH                         ",
                        "           H1H              CCCCCCCCC  ",
                        "           HHH                         ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                     BBBBB             ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "AAAAAAAADDAAAAA                    ",
                        "AAAAAAAADDAAAAA                    ",
                        "             FF                    ",
                        "             GG                    ",
                        "             AAAAAAAAAAAAAAAAAAAAAAAAAA",
                        "             AAAAAAAAAAAAAAAAAAAAAAAAAA",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                               4       ",
                        "                                   ",
                        "AAAAAAAAAAAAAAA      AAAAAAAAAAAAAAAAAA",
                        "AAAAAAAAAAAAAAADDDEEEAAAAAAAAAAAAAAAAAA",
                        "AAAAAAAAAAAAAA        AAAAAAAAAAAAAAAAA",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   ",
                        "                                   "

                    };

                    // The rows are added in written order, so at this point index 0 is the top row
                    // of the text.
                    foreach (string str in levelDataStrings7)
                        levelData.Add(str);

                    // Reversing puts the last written row at index 0, so the row index now counts
                    // upward from the bottom of the text. The checkpoint heights below depend on
                    // this; scanning before the Reverse would give every checkpoint a different
                    // height.
                    levelData.Reverse();
                    #region Checkpoints
                    // Emptied first so the list holds only checkpoints from this map and none left
                    // from an earlier scrolling stage.
                    Checkpoints.Clear();

                    // Rows are scanned from the highest index down to 0, so Checkpoints receives
                    // the most negative heights first. A 'P' at index 120 is added before one at
                    // index 40.
                    for (int i = (levelData.Count) - 1; i > -1; i--)
                    {
                        // Every character of the row is visited, whatever the row's length, so a
                        // 'P' anywhere across the row is found.
                        for (int j = 0; j < levelData[i].Length; j++)
                        {
                            // Each cell is taken as a one-character string to match the string
                            // case labels. Only "P" has a case, so all other characters pass
                            // through with no effect.
                            string str = levelData[i].Substring(j, 1);
                            switch (str)
                            {
                                case "P":
                                    // Each row is 32 units tall, and heights become more negative
                                    // as the row index grows. Index 0 gives 0 and index 40 gives
                                    // -1280. Two 'P' cells in the same row would add the same
                                    // height twice.
                                    float y = -(i * 32);

                                    Checkpoints.Add(y);
                                    break;
                            }
                        }
                    }

                    #endregion

                    // The stage opens with this story, so the follow-on state is StoryMode and not
                    // Play.
                    curStory = new StoryTeller(Story_Base1);
                    curStoryName = "Story_Base1";
                    NextGameState = GameState.StoryMode;

                    if (musicON)
                    {
                        // The scrolling stage reuses the Endure track from the stages before it.
                        BackgroundMusic = Content.Load<Song>(@"Music\Endure");
                        MediaPlayer.Play(BackgroundMusic);
                        MediaPlayer.Pause();
                        MusicReady = true;
                    }
                    
                    break;

                // Boss stage with a single red boss. The animated background layer is described by
                // its animation name, frame count and frame rate before its sprite sheet is
                // loaded, and a static Background6 is loaded beneath it.
                case (int)levels.Level8:
                    numberOfenemiesThisStage = 1;
                    CurrentLevelEnemyTypes = new int[] { (int)enemyTypes.redBoss };

                    backgroundExtra1_animationName = "Background6Animation0";
                    backgroundExtra1_animationFrameCount = 8;
                    backgroundExtra1_animationFramesPerSecond = 10;
                    backgroundExtraAnim1 = Content.Load<SpriteSheet>("AnimationBackground6");

                    backgroundTexture = Content.Load<Texture2D>("Background6");

                    if (musicON)
                    {
                        // Boss stages 8, 13, 17, 18 and 19 all play the Danger track.
                        BackgroundMusic = Content.Load<Song>(@"Music\Danger");
                        MediaPlayer.Play(BackgroundMusic);
                        MediaPlayer.Pause();
                        MusicReady = true;
                    }

                    NextGameState = GameState.Play;

                    break;

                // Thirty enemies drawn from six kinds, the widest mix so far. This stage also
                // brings the Boss1 story, a planet overlay in backgroundExtra1, and turns the
                // weapons shop flag on again.
                case (int)levels.Level9:
                    numberOfenemiesThisStage = 30;
                    CurrentLevelEnemyTypes = new int[] { 
                        (int)enemyTypes.redSlow, 
                        (int)enemyTypes.blueFast, 
                        (int)enemyTypes.purpleComplex,
                        (int)enemyTypes.greenSpinner, 
                        (int)enemyTypes.blueMine, 
                        (int)enemyTypes.purpleMine 
                    };

                    curStory = new StoryTeller(Story_Boss1);
                    curStoryName = "Story_Boss1";

                    NextGameState = GameState.StoryMode;

                    backgroundTexture = Content.Load<Texture2D>("Background3");
                    backgroundExtra1 = Content.Load<Texture2D>("AlliedPlanet");

                    // Set to true again here; since nothing in this method clears it, it is
                    // already true if Level4 ran earlier in the session.
                    showWeaponsShop = true;

                    if (musicON)
                    {
                        BackgroundMusic = Content.Load<Song>(@"Music\Endure");
                        MediaPlayer.Play(BackgroundMusic);
                        MediaPlayer.Pause();
                        MusicReady = true;
                    }
                    break;

                // Forty enemies of the same six kinds, with the same background, overlay and
                // Endure track as Level9 and no story.
                case (int)levels.Level10:
                    numberOfenemiesThisStage = 40;
                    CurrentLevelEnemyTypes = new int[] { 
                        (int)enemyTypes.redSlow, 
                        (int)enemyTypes.blueFast, 
                        (int)enemyTypes.purpleComplex,
                        (int)enemyTypes.greenSpinner, 
                        (int)enemyTypes.blueMine, 
                        (int)enemyTypes.purpleMine 
                    };


                    if (musicON)
                    {
                        BackgroundMusic = Content.Load<Song>(@"Music\Endure");
                        MediaPlayer.Play(BackgroundMusic);
                        MediaPlayer.Pause();
                        MusicReady = true;
                    }

                    NextGameState = GameState.Play;
                    backgroundTexture = Content.Load<Texture2D>("Background3");
                    backgroundExtra1 = Content.Load<Texture2D>("AlliedPlanet");
                    break;

                // Fifty enemies of the same six kinds, the highest count in the switch, with the
                // same look as levels 9 and 10.
                case (int)levels.Level11:
                    numberOfenemiesThisStage = 50;
                    CurrentLevelEnemyTypes = new int[] { 
                        (int)enemyTypes.redSlow, 
                        (int)enemyTypes.blueFast, 
                        (int)enemyTypes.purpleComplex,
                        (int)enemyTypes.greenSpinner, 
                        (int)enemyTypes.blueMine, 
                        (int)enemyTypes.purpleMine 
                    };

                    if (musicON)
                    {
                        BackgroundMusic = Content.Load<Song>(@"Music\Endure");
                        MediaPlayer.Play(BackgroundMusic);
                        MediaPlayer.Pause();
                        MusicReady = true;
                    }

                    NextGameState = GameState.Play;
                    backgroundTexture = Content.Load<Texture2D>("Background3");
                    backgroundExtra1 = Content.Load<Texture2D>("AlliedPlanet");
                    break;

                // Second scrolling stage, following the same order as Level7. The player scale is
                // halved, the three loaded flags are cleared and the type is set, all before the
                // map rows are built.
                case (int)levels.Level12:
                    players[0].Scale = 0.5f;
                    scrollingEnemiesLoaded = false;
                    scrollingPowerupsLoaded = false;
                    scrollingBlocksLoaded = false;
                    currentLevelType = levelType.Scrolling;
                    currentYPosition = 0;

                    // Two scroll layers again, here StarField and Background8. The third layer and
                    // its previous copy are null.
                    backgroundScrollingTexture = Content.Load<Texture2D>("StarField");
                    backgroundScrollingTexture2 = Content.Load<Texture2D>("Background8");
                    backgroundScrollingTexture3 = null;
                    previousBackgroundScrollingTexture = backgroundScrollingTexture;
                    previousBackgroundScrollingTexture2 = backgroundScrollingTexture2;
                    previousBackgroundScrollingTexture3 = backgroundScrollingTexture3; 

                    levelData.Clear();

                    // Same row format as the Level7 map: one string per row, written top to
                    // bottom. Only 'P' cells are read in this method.
                    string[] levelDataStrings12 = new string[] {

                        "    DAAAAAAAAAAAAAAAAAAAAAAAAAAAAAE    ",
                        "            A               A          ",
                        "             A             A           ",
                        "             DAAAAAAAAAAAAAE           ",
                        "E              A         A             ",
                        "                A       A              ",
                        "                 DAAAAAE              F",
                        "                    B         D        ",
                        "                    B                  ",
                        "                    B                  ",
                        "   DD               B              DD  ",
                        "                    B                  ",
                        "              EE    B                  ",
                        "                    B                  ",
                        "       EE           B                  ",
                        "                    B                  ",
                        "                    B  G               ",
                        "   F          DD    B                  ",
                        "                    B            DD    ",
                        "                    B                  ",
                        "                  DDB                  ",
                        "                    B                  ",
                        "       EE           B                  ",
                        "E                   B         E        ",
                        "           FF GG    B                  ",
                        "                    B                  ",
                        "                    B   F              ",
                        "                    B                  ",
                        "                    B         G        ",
                        "                    B                  ",
                        "   G       EE  DD   B                  ",
                        "                    B            F     ",
                        "                    B                  ",
                        "                    B                 F",
                        "                    B   D              ",
                        "        E   D   F   B                  ",
                        "                    B          F       ",
                        "                    B                  ",
                        "                    B                  ",
                        "    F       F       B                  ",
                        "                    B       E         E",
                        "                    B                  ",
                        "                    B             DD   ",
                        "                    B                  ",
                        "  G      E      F   B                  ",
                        "                    B                  ",
                        "                    B   G       F      ",
                        "D                   B                  ",
                        "                    B                 E",
                        "                    B                  ",
                        "     F      D       B              E   ",
                        "                    B                  ",
                        "                    B  E               ",
                        "                    B                  ",
                        "                    B         D        ",
                        "  G     F     G     B                  ",
                        "                    B      E           ",
                        "                    B   D             F",
                        "                    B                  ",
                        "                    B                  ",
                        "                    B                  ",
                        "            DAAAAAAAAAAAAAAAE          ",
                        "            A               A          ",
                        "            A               A  3       ",
                        "            A               A          ",
                        "            A               A          ",
                        "            A               A          ",
                        "            A               A          ",
                        "            A               A          ",
                        "            A               A   F      ",
                        "            A               A          ",
                        "           4A               A          ",
                        "            DAAAAAAAAAAAAAAAE       G  ",
                        "                            A          ",
                        "                            A          ",
                        "                            A          ",
                        "                            A          ",
                        "AAAAAAAAAAAAAAAAAAAAAA      A          ",
                        "                     A      A          ",
                        "                     A                 ",
                        "                     A                 ",
                        "                     AAAAAAAA          ",
                        "                            A          ",
                        "                            A          ",
                        "                            A          ",
                        "                            A          ",
                        "                            A          ",
                        "AAAAAAAAAAAAAAAAAAAAAAAAAAAAA          ",
                        "         4                             ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "            FBBBBBBBBBBBBBBBBBBBBBBBBBB",
                        "            B                          ",
                        "            B                          ",
                        "            B                          ",
                        "            B                          ",
                        "            GBBBBBBBBBBBBBBBBBBBBBBBBBB",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "BBBBBBBBBBBBBBBBBBBBBBBBBBBBE          ",
                        "                            B          ",
                        "                            B          ",
                        "                            B          ",
                        "                            B          ",
                        "                            B          ",
                        "                            B          ",
                        "BBBBBBBBBBBBBBBBBBBBBBBBBBBBE          ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                    P                  ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                            1          ",
                        "                                       ",
                        "                          CCCDECCCCCCCC",
                        "                          C            ",
                        "                          C            ",
                        "                          F            ",
                        "                          G            ",
                        "                        3 C            ",
                        "                          C            ",
                        "CCCCCCCCCCDDEECCCCCCCCCCCCC            ",
                        "CCCCCCCCCCDDEECCCCCCCCCCCCC            ",
                        "                    A                  ",
                        "                    A                  ",
                        "                    A                  ",
                        "                    A                  ",
                        "                    A                  ",
                        "                   AAA                 ",
                        "                   AAA                 ",
                        "                  AAAAA                ",
                        "                  A   A                ",
                        "                  A   A                ",
                        "                  A   A                ",
                        "                1 A   A  3             ",
                        "AAAAAAAAAADDEEAAAAA   AAAAADDEEAAAAAAAA",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "C                   FF                 ",
                        " C                FF  FF               ",
                        "  C             FF  FF  FF             ",
                        "   C          FF  FF  FF  FF           ",
                        "    C       FF  FF  FF  FF  FF        C",
                        "     C            CC  CC             C ",
                        "      C             CC              C  ",
                        "       C            CC             C   ",
                        "        C           CC            C    ",
                        "         C          CC           C     ",
                        "          C         CC          C      ",
                        "           C        CC         C       ",
                        "           C        CC        C        ",
                        "           C       CCCC       C        ",
                        "          C       CCCCCC       C       ",
                        "         C         CCCC         C      ",
                        "        C                        C     ",
                        "       C                          C    ",
                        "      C             F              C   ",
                        "     C         C    F    C          C  ",
                        "    C           C   F   C            C ",
                        "   C             C  F  C              C",
                        "  C               C F C                ",
                        " C         CCCCCCCCCCCCCCCCCCC         ",
                        "C                 C G C                ",
                        "                 C  G  C               ",
                        "                C   G   C              ",
                        "               C    G    C             ",
                        "     C              G                  ",
                        "   C   C                    G  G       ",
                        "  C     C                    GG        ",
                        " C       C                   GG        ",
                        "  C     C                   G  G       ",
                        "   C   C                               ",
                        "     C                                 ",
                        "                 CCC             CC    ",
                        "               C     C          C  C   ",
                        "              C       C        C    C  ",
                        "              C       C        C    C  ",
                        "               C     C          C  C   ",
                        "                 CCC             CC    ",
                        "                                       ",
                        "                                       ",
                        "CCCC     CCCC      DCE    CCCC     CCCC",
                        "C  C     C  C      C C    C  C     C  C",
                        "CCCC     CCCC      DCE    CCCC     CCCC",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "         DCCE             DCCE         ",
                        "         C  C             C  C         ",
                        "         DCCE             DCCE         ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "CCCCCCCCCCCCCCCCCCE     DCCCCCCCCCCCCCC",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "CCC         DCCCCCCCCCCCCCCCCCCCCC     ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "            DCCCCCCCCCCCCCCCCE       CC",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                     P                 ",
                        "                                       ",
                        "                                       ",
                        "AAAAAAAAAAAAAAAAAAAAAAAAAA             ",
                        "AAAAAAAAAAAAAAAAAAAAAAAAA              ",
                        "                     AAA               ",
                        "                     F                 ",
                        "                     G                 ",
                        "                     A                 ",
                        "                     A                 ",
                        "                     F                 ",
                        "                     G                 ",
                        "                     A         4       ",
                        "                     A                 ",
                        "                     F                 ",
                        "                     G                 ",
                        "                     A                 ",
                        "                     AAAAAAAAAAAAAAAAAA",
                        "DDD    DD  BB                          ",
                        "           BB                          ",
                        "           BB                          ",
                        "           BB                          ",
                        "          3BB                          ",
                        "   EE    EEBB                          ",
                        "           BB          AAD1EAA         ",
                        "           BB          AA   AA         ",
                        "           BB          AA   AA         ",
                        "           BB          AA   AA         ",
                        "           BB                          ",
                        "DDD    DD  BB                          ",
                        "           BBBBBBBB                    ",
                        "           BBBBBBBBBB                  ",
                        "                   AAA                 ",
                        "                   AAAADDEEAA          ",
                        "         A A       AAAADDEEAAAA        ",
                        "          A        A          A        ",
                        "         A A       A          A        ",
                        "                   A          AAAAAAAAA",
                        "AAAAAAAAAAAAAA     A          A4 AAAAAA",
                        "AAAAAAAAAAAAAA    AAA        AA  AAAAAA",
                        "        1 F                            ",
                        "          F                            ",
                        "          AA                           ",
                        "          AA                           ",
                        "          F                            ",
                        "          F         BBBBBBBBBBBBBBBBBBB",
                        "          BBBBBBBBBBBBBBBBBBBBBBBBBBBBB",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                   P                   ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                               4       ",
                        "AAAAAAAAAAADDEEAADDEEAADDEEAADDEEAAAAAA",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "BBBBBBBBBBBBBBBE                       ",
                        "               B                       ",
                        "               B                       ",
                        "               B         DBBBBBBBBBBBBB",
                        "               B         B             ",
                        "BBBBBBBBBBBBBBBE         B             ",
                        "                         B             ",
                        "                         B             ",
                        "                         B             ",
                        "                         B             ",
                        "                         DBBBBBBBBBBBBB",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "AAAAAAAAADDEEAAAAAE                    ",
                        "                  A                    ",
                        "               3  A                    ",
                        "                  A                    ",
                        "                  A                    ",
                        "                 A                     ",
                        "                A                      ",
                        "               A            1          ",
                        "              A                        ",
                        "             A          AAAAAADDEEAAAAA",
                        "            A         AA               ",
                        "            A        AAAA              ",
                        "            A        A   A             ",
                        "            A        AAAAA             ",
                        "            A        A   A             ",
                        "            A        AAAAA             ",
                        "            A        A   A             ",
                        "            A        AAAAA             ",
                        "            A        A   A             ",
                        "            A        AAAAA             ",
                        "            A        A   A             ",
                        "            A        AAAAA             ",
                        "            A        A   A             ",
                        "            A        AAAAA             ",
                        "            A       A    A             ",
                        "                   A     A            A",
                        "                  A      A           A ",
                        "                 A       A          A  ",
                        "                A        A         A   ",
                        "               A         A        A    ",
                        "              A         A        A     ",
                        "              A        A        A      ",
                        "              A       A        A       ",
                        "              A      A        A        ",
                        "              A     A        A         ",
                        "               A   A        A          ",
                        "                AAA        A           ",
                        "              3  A  4       A          ",
                        "                 AA          A         ",
                        "                AAAA          A        ",
                        "               A     A         A       ",
                        "              A       A         A      ",
                        "              A        A         A     ",
                        "AAAAAAA        A        A         A    ",
                        "       A        A       A          A   ",
                        "        A        A      A           A  ",
                        "         A        A     A            A ",
                        "          A        A   A              A",
                        "           A        A A         AAAAAAA",
                        "            A        A         A       ",
                        "             A       A        A        ",
                        "              A              A         ",
                        "               A            A          ",
                        "                A          A           ",
                        "                 A        A            ",
                        "                 A        A            ",
                        "                A        A             ",
                        "               A        A              ",
                        "              A        A               ",
                        "              A       A                ",
                        "              A      A                 ",
                        "              A      A                 ",
                        "              A      A                 ",
                        "              A      A                 ",
                        "      AAAAAAAAA      AAAAAAAAAAAA      ",
                        "AAAAAAAAAAAAAA        AAAAAAAAAAAAAAAAA",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       "

                    };

                    // The rows are copied in written order, and the Reverse below turns them so
                    // index 0 is the bottom row.
                    foreach (string str in levelDataStrings12)
                        levelData.Add(str);

                    // As with the Level7 map, this must come before the checkpoint scan so that
                    // row indices, and so heights, count from the bottom of the written text.
                    levelData.Reverse();
                    #region Checkpoints
                    // Checkpoints from the Level7 map, if that stage ran earlier, are removed here
                    // before this map's markers are added.
                    Checkpoints.Clear();

                    // Scanning downward from the top index adds the most negative heights first,
                    // the same ordering as the Level7 scan.
                    for (int i = (levelData.Count) - 1; i > -1; i--)
                    {
                        for (int j = 0; j < levelData[i].Length; j++)
                        {
                            // Each cell is checked on its own, and anything other than "P" is
                            // skipped.
                            string str = levelData[i].Substring(j, 1);
                            switch (str)
                            {
                                case "P":
                                    // For a 'P' on the row at index 75, the height is -(75 * 32) =
                                    // -2400.
                                    float y = -(i * 32);

                                    Checkpoints.Add(y);
                                    break;
                            }
                        }
                    }

                    #endregion

                    // The second base story plays before this stage, so the follow-on state is
                    // StoryMode.
                    curStory = new StoryTeller(Story_Base2);
                    curStoryName = "Story_Base2";
                    NextGameState = GameState.StoryMode;

                    if (musicON)
                    {
                        BackgroundMusic = Content.Load<Song>(@"Music\Endure");
                        MediaPlayer.Play(BackgroundMusic);
                        MediaPlayer.Pause();
                        MusicReady = true;
                    }

                    break;

                // Boss stage with a single green boss. The animated layer uses 13 frames at a rate
                // of 2, slower than the other animated backgrounds, and its animation name does
                // not share a number with the sheet it is loaded from.
                case (int)levels.Level13:
                    numberOfenemiesThisStage = 1;
                    CurrentLevelEnemyTypes = new int[] { (int)enemyTypes.greenBoss };

                    backgroundExtra1_animationName = "Background2Animation0";
                    backgroundExtra1_animationFrameCount = 13;
                    backgroundExtra1_animationFramesPerSecond = 2;
                    backgroundExtraAnim1 = Content.Load<SpriteSheet>("AnimationBackground7");

                    backgroundTexture = Content.Load<Texture2D>("Background7");

                    if (musicON)
                    {
                        BackgroundMusic = Content.Load<Song>(@"Music\Danger");
                        MediaPlayer.Play(BackgroundMusic);
                        MediaPlayer.Pause();
                        MusicReady = true;
                    }

                    NextGameState = GameState.Play;

                    break;

                // Twenty enemies of three kinds, the Boss2 story, a second planet overlay, and the
                // weapons shop flag set once more. The music switches back to SpacedOut.
                case (int)levels.Level14:
                    numberOfenemiesThisStage = 20;
                    CurrentLevelEnemyTypes = new int[] { (int)enemyTypes.redSlow, (int)enemyTypes.greenSpinner, (int)enemyTypes.greenMine };

                    curStory = new StoryTeller(Story_Boss2);
                    curStoryName = "Story_Boss2";

                    NextGameState = GameState.StoryMode;

                    backgroundTexture = Content.Load<Texture2D>("Background4");
                    backgroundExtra1 = Content.Load<Texture2D>("BluePlanet");

                    showWeaponsShop = true;

                    if (musicON)
                    {
                        BackgroundMusic = Content.Load<Song>(@"Music\SpacedOut");
                        MediaPlayer.Play(BackgroundMusic);
                        MediaPlayer.Pause();
                        MusicReady = true;
                    }
                    break;

                // Twenty enemies of four kinds with the same background, overlay and track as
                // Level14 and no story.
                case (int)levels.Level15:

                    numberOfenemiesThisStage = 20;
                    CurrentLevelEnemyTypes = new int[] { (int)enemyTypes.blueFast, (int)enemyTypes.purpleComplex, (int)enemyTypes.purpleMine, (int)enemyTypes.greenMine };

                    if (musicON)
                    {
                        BackgroundMusic = Content.Load<Song>(@"Music\SpacedOut");
                        MediaPlayer.Play(BackgroundMusic);
                        MediaPlayer.Pause();
                        MusicReady = true;
                    }

                    NextGameState = GameState.Play;
                    backgroundTexture = Content.Load<Texture2D>("Background4");
                    backgroundExtra1 = Content.Load<Texture2D>("BluePlanet");
                    break;

                // Third scrolling stage, with the same setup order as levels 7 and 12 but only one
                // scroll layer.
                case (int)levels.Level16:
                    players[0].Scale = 0.5f;

                    scrollingEnemiesLoaded = false;
                    scrollingPowerupsLoaded = false;
                    scrollingBlocksLoaded = false;

                    currentLevelType = levelType.Scrolling;
                    currentYPosition = 0;

                    // Only the first layer is loaded. Layers two and three, and their previous
                    // copies, are set to null.
                    backgroundScrollingTexture = Content.Load<Texture2D>("Background9");
                    backgroundScrollingTexture2 = null;
                    backgroundScrollingTexture3 = null;
                    previousBackgroundScrollingTexture = backgroundScrollingTexture;
                    previousBackgroundScrollingTexture2 = backgroundScrollingTexture2;
                    previousBackgroundScrollingTexture3 = backgroundScrollingTexture3; 

                    levelData.Clear();

                    // Same row format as the earlier maps, using its own mix of characters. As
                    // before, only 'P' is acted on in this method.
                    string[] levelDataStrings16 = new string[] {

                        "                                       ",
                        "           4               3           ",
                        "         IKKKI           IKKKI         ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "KKKKKKKKKE       DIIIIIE       DKKKKKKK",
                        "                                       ",
                        "                                       ",
                        "                    I                  ",
                        "                    I                  ",
                        "                    I                  ",
                        "                    I                  ",
                        "                    I                  ",
                        "                  DKKKE                ",
                        "                    I                  ",
                        "                    I                  ",
                        "                    I                  ",
                        "                    I                  ",
                        "IIIIIIIIIII  JJ     I    JJ  IIIIIIIIII",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                    FIIIIIIIII         ",
                        "                             I         ",
                        "                             I         ",
                        "               FIIIIIII      I         ",
                        "                      K      I         ",
                        "                      K   4  I         ",
                        "           FIIIIII    K      I         ",
                        "                 K    K      I         ",
                        "                 K    K      I         ",
                        "                 K    K      I         ",
                        "       IIIIF     K    K      I         ",
                        "           I     K    K      I         ",
                        "           I  3  K    K      I         ",
                        "           I     K    K      I         ",
                        "           I     K    K      I         ",
                        "           I     K    K      I         ",
                        "           I     K    K      I         ",
                        "           I     K    K      I         ",
                        "           I     K    K      I         ",
                        "           I     K    K      I         ",
                        "           I     K    K      I         ",
                        "           I     K    K      I         ",
                        "           I     K    K      I         ",
                        "           I     K  1 K      I         ",
                        "           I     K    K      I         ",
                        "           I     K    K      I         ",
                        "JJJJJJJJJJJF     K    K      FJJJJJJJJJ",
                        "                 K    K                ",
                        "                 K    K                ",
                        "          IIIIIIIK    KIIIIIII         ",
                        "          I      K    K      I         ",
                        "          I      K    K      I         ",
                        "          I  IIIIE    DIIII  I         ",
                        "          I  J            J  I         ",
                        "          I  J            J  I         ",
                        "          I  J            J  I         ",
                        "          DIIG            GIIE         ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "IIIIIIIIIIE      IIIIIIIIIIII          ",
                        "          J      J          K          ",
                        "          J      J          K          ",
                        "          J      J          K          ",
                        "          J      J          K          ",
                        "          J      J          K          ",
                        "IIIIIIIIIIG      J          K          ",
                        "                 J          K          ",
                        "                1J          K          ",
                        "            FIIIII          K          ",
                        "            K               K          ",
                        "            K               K          ",
                        "            K               K          ",
                        "            K               K          ",
                        "            K               K          ",
                        "            K               K          ",
                        "            K               K          ",
                        "            DIIIIIIIIIIIIIIIE          ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                  FIIIIIIIIIIIIIIIIIIII",
                        "                  J                    ",
                        "                  J                    ",
                        "                  J                    ",
                        "                  IIIIIIIIIIIIIIIIIIIII",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "IIIIIIIIIIIIIIIIIIIIIIIIIIIIE          ",
                        "                            K          ",
                        "                            K          ",
                        "                            K          ",
                        "                            K          ",
                        "                            K          ",
                        "                            K          ",
                        "                            K          ",
                        "                            K          ",
                        "             IIIIIIIIIIIIIIIK          ",
                        "             J                         ",
                        "             J                         ",
                        "             J                         ",
                        "             J    DIIIIIIIIIIIIIIIIIIII",
                        "             J    J                    ",
                        "             J    J                    ",
                        "             J    J                    ",
                        "             J    J                    ",
                        "             J    J                    ",
                        "             J    J                    ",
                        "             J    J                    ",
                        "IIIIIIIIIIIIIE    IIIIIIIIIIIIIIIIIIIII",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                    P                  ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "IIIIIIIIIII                   IIIIIIIII",
                        "          IKKK                I        ",
                        "          I  K       FF       I        ",
                        "          IKKK      F  F      I        ",
                        "          I        IIIIII     I        ",
                        "          I         G  G      I        ",
                        "          I          GG       I        ",
                        "          I                   I        ",
                        "          I                   I        ",
                        "IIIIIIIIIII                   IIIIIIIII",
                        "                                       ",
                        "                 D           E         ",
                        "                 DD         EE         ",
                        "                 D D       E E         ",
                        "                 D  D     E  E         ",
                        "                 D D       E E         ",
                        "                 DD         EE         ",
                        "                 D           E         ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "          4                            ",
                        "          F                            ",
                        "         F F                           ",
                        "        F   F                          ",
                        "       FFFFFFF                         ",
                        "                      GGGGGGG          ",
                        "                       G   G           ",
                        "                         G G           ",
                        "                          G            ",
                        "                                       ",
                        "                                       ",
                        "                   F                   ",
                        "                  F F                  ",
                        "                 F   F                 ",
                        "                FFFFFFF                ",
                        "                                       ",
                        "                                       ",
                        "          3                3           ",
                        "       GGGGGGG          GGGGGGG        ",
                        "        G   G            G   G         ",
                        "         G G              G G          ",
                        "          G                G           ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                GGGG                   ",
                        "               GGGGGG                  ",
                        "                GGGG                   ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "         EEEE            DDDD          ",
                        "        EEEEEE          DDDDDD         ",
                        "         EEEE            DDDD          ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                3                      ",
                        "                                       ",
                        "KKKKKKKKKKE    KKKK    DKKE    KKKKKKKK",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "             JJJE    JJJE              ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "III       DIII    DIII    DIII      III",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                   FF                  ",
                        "                 DD 4EE                ",
                        "                   GG                  ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                     P                 ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                    I                  ",
                        "                   I I                 ",
                        "                  I   I                ",
                        "                 I     I               ",
                        "                  I   I                ",
                        "                   I I                 ",
                        "                    I                  ",
                        "                                       ",
                        " D     D                       E     E ",
                        "  D 4 D                         E 4 E  ",
                        "   D D                           E E   ",
                        "    D                             E    ",
                        "   D D                           E E   ",
                        "  D   D                         E   E  ",
                        " D     D                       E     E ",
                        "D       D                     E       E",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                   II                  ",
                        "                  I  I                 ",
                        "                 I    I                ",
                        "               II  JJ  II              ",
                        "              I   J  J   I             ",
                        "             I   J    J   I            ",
                        "           3I   J  KK  J   I           ",
                        "           I   J  KKKK  J   I          ",
                        "            I   J  KK  J   I           ",
                        "             I   J    J   I            ",
                        "              II  J  J  II             ",
                        "                I  JJ  I               ",
                        "                 I    I                ",
                        "                  I  I                 ",
                        "                   II                  ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                           3           ",
                        "                                       ",
                        "E         DKKKKKKKE   DKKKKKKKE       D",
                        "E         K       K   K       K       D",
                        "E         DKKKKKKKE   DKKKKKKKE       D",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                     P                 ",
                        "                                       ",
                        "IIIIIIIIIIIIIIIE         DIIIIIIIIIIIII",
                        "               I         I             ",
                        "IIIIIIIIIIIIIIIE         DIIIIIIIIIIIII",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "             4                         ",
                        " KFFK      KFFK    KFFK   KFFK    KFFK ",
                        " I  I      I  I    I  I   I  I    I  I ",
                        " I  I      I  I    I  I   I  I    I  I ",
                        " I  I      I  I    I  I   I  I    I  I ",
                        " I  I      I  I    I  I   I  I    I  I ",
                        " I  I      I  I    I  I   I  I    I  I ",
                        " I  I      I  I    I  I   I  I    I  I ",
                        " K  K      K  K    K  K   K  K    K  K ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "IIIIIIIIIIIIIIIIIIF   FIIIIIIIIIIIIIIII",
                        "                  I   I                ",
                        "                  I   I                ",
                        "                  I   I                ",
                        "                  I   I                ",
                        "                  I   I                ",
                        "                  I   I                ",
                        "IIIIIIIIIIIIIIIIIIG   GIIIIIIIIIIIIIIII",
                        "         3                     3       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "            DIIIIIIIIIIIIIIIE          ",
                        "            J               J          ",
                        "            J               J          ",
                        "            J               J          ",
                        "            J               J          ",
                        "            J               J          ",
                        "            J               J          ",
                        "            J               J          ",
                        "            DIIIIIIIIIIIIIIIE          ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "          1                   1        ",
                        "                                       ",
                        "IIIIIIIIIIIIIIIII       IIIIIIIIIIIIIII",
                        "                I       I              ",
                        "                I   DIIII              ",
                        "                I   I   I              ",
                        "                I   I   I              ",
                        "                I   I   I              ",
                        "                I   I   I              ",
                        "                I   IIIII              ",
                        "                I       I              ",
                        "                I       I              ",
                        "                IIIE    I              ",
                        "                I  I    I              ",
                        "                I  I    I              ",
                        "                I  I    I              ",
                        "                I  I    I              ",
                        "IIIIIIIIIIIIIIIIIIII    IIIIIIIIIIIIIII",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "DDDDDDDDDJJE    DIIIIIE    DJJEEEEEEEEE",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "IIIIIIIE  JJ   DIIIIIIIIE  JJ  DIIIIIII",
                        "                     4                 ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       ",
                        "                                       "

                    };

                    // The rows are added top first, ready for the Reverse that follows.
                    foreach (string str in levelDataStrings16)
                        levelData.Add(str);

                    // Puts the bottom row at index 0 before the scan, as in the other two maps.
                    levelData.Reverse();
                    #region Checkpoints
                    // Markers from any earlier scrolling map are discarded before this map's
                    // markers are added.
                    Checkpoints.Clear();

                    // Same downward scan as the other maps, so this list is also filled from the
                    // most negative height toward zero.
                    for (int i = (levelData.Count) - 1; i > -1; i--)
                    {
                        for (int j = 0; j < levelData[i].Length; j++)
                        {
                            // Only "P" matches a case; every other cell is ignored here.
                            string str = levelData[i].Substring(j, 1);
                            switch (str)
                            {
                                case "P":
                                    // For a 'P' on the row at index 200, the height is -6400.
                                    float y = -(i * 32);

                                    Checkpoints.Add(y);
                                    break;
                            }
                        }
                    }

                    #endregion

                    // The third base story plays first, so the stage starts through StoryMode.
                    curStory = new StoryTeller(Story_Base3);
                    curStoryName = "Story_Base3";
                    NextGameState = GameState.StoryMode;

                    if (musicON)
                    {
                        // Unlike the other two scrolling stages, this one plays SpacedOut instead
                        // of Endure.
                        BackgroundMusic = Content.Load<Song>(@"Music\SpacedOut");
                        MediaPlayer.Play(BackgroundMusic);
                        MediaPlayer.Pause();
                        MusicReady = true;
                    }



                    break;

                // Scrolling boss stage. Its type is ScrollingBossStage, not Scrolling, so the
                // final check gives Checkpoint_Counter 0. Only one enemy may be on screen at a
                // time, with two in total, both of the green boss kind. levelData stays empty from
                // the clear above, and Checkpoints keeps whatever list it held before.
                case (int)levels.Level17:
                    maxEnemiesOnscreen = 1;
                    numberOfenemiesThisStage = 2;
                    CurrentLevelEnemyTypes = new int[] { (int)enemyTypes.greenBoss };

                    // This stage leaves the player scale at 1 from the reset above and does not
                    // touch the three scrolling*Loaded flags, unlike the three Scrolling cases.
                    currentLevelType = levelType.ScrollingBossStage;
                    currentYPosition = 0;

                    // It uses the same single scroll layer as Level16, with the other two layers
                    // and their previous copies set to null.
                    backgroundScrollingTexture = Content.Load<Texture2D>("Background9");
                    backgroundScrollingTexture2 = null;
                    backgroundScrollingTexture3 = null;
                    previousBackgroundScrollingTexture = backgroundScrollingTexture;
                    previousBackgroundScrollingTexture2 = backgroundScrollingTexture2;
                    previousBackgroundScrollingTexture3 = backgroundScrollingTexture3; 

                    if (musicON)
                    {
                        BackgroundMusic = Content.Load<Song>(@"Music\Danger");
                        MediaPlayer.Play(BackgroundMusic);
                        MediaPlayer.Pause();
                        MusicReady = true;
                    }

                    NextGameState = GameState.Play;

                    break;

                // Single purple boss on Background10, with no animated layer; backgroundExtraAnim1
                // stays null from the reset at the top.
                case (int)levels.Level18:
                    numberOfenemiesThisStage = 1;
                    CurrentLevelEnemyTypes = new int[] { (int)enemyTypes.purpleBoss };

                    backgroundTexture = Content.Load<Texture2D>("Background10");

                    if (musicON)
                    {
                        BackgroundMusic = Content.Load<Song>(@"Music\Danger");
                        MediaPlayer.Play(BackgroundMusic);
                        MediaPlayer.Pause();
                        MusicReady = true;
                    }

                    NextGameState = GameState.Play;

                    break;

                // The final boss fight: one enemy of the RedfinalBoss kind. It uses the same
                // Background10 as Level18 with an added 18-frame animated layer at a rate of 10.
                case (int)levels.Level19:
                    numberOfenemiesThisStage = 1;
                    CurrentLevelEnemyTypes = new int[] { (int)enemyTypes.RedfinalBoss };

                    backgroundExtra1_animationName = "Background10Animation0";
                    backgroundExtra1_animationFrameCount = 18;
                    backgroundExtra1_animationFramesPerSecond = 10;
                    backgroundExtraAnim1 = Content.Load<SpriteSheet>("AnimationBackground10");

                    backgroundTexture = Content.Load<Texture2D>("Background10");

                    if (musicON)
                    {
                        BackgroundMusic = Content.Load<Song>(@"Music\Danger");
                        MediaPlayer.Play(BackgroundMusic);
                        MediaPlayer.Pause();
                        MusicReady = true;
                    }

                    NextGameState = GameState.Play;

                    break;

                // Closing stage: zero enemies and the win story. No texture, music or enemy kinds
                // are set, so MusicReady stays false, and backgroundTexture and
                // CurrentLevelEnemyTypes keep the previous stage's values.
                case (int)levels.Level20:
                    numberOfenemiesThisStage = 0;
                    curStory = new StoryTeller(Story_Win);
                    curStoryName = "Story_Win";
                    NextGameState = GameState.StoryMode;
                    break;

                // Reached for any CurrentLevel + 1 that matches no case, including the trial end
                // value of 0 when no levels constant equals 0. Nothing for a stage is loaded.
                // Thread.Sleep blocks the thread that called AdvanceLevel for 500 ms, and then the
                // state becomes WinGame, replacing WinStage.
                default:
                    System.Threading.Thread.Sleep(500);
                    CurrentGameState = GameState.WinGame;
                    break;
            }
            // This check runs after the switch so it sees the type the case chose. Only
            // levelType.Scrolling, set by levels 7, 12 and 16, gives 5; stationary stages and
            // ScrollingBossStage give 0.
            if (currentLevelType == levelType.Scrolling)
                Checkpoint_Counter = 5;
            else
                Checkpoint_Counter = 0;
        }
    }
}

#endregion
