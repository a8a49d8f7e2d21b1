/*
 * Advances the whole game by one frame from the XNA Update override. It first refreshes the four
 * player names and the live-score permission, reads input through Controls, and handles trial-mode
 * purchase detection and demo-stage limits before any screen logic runs. It then drives the
 * stage-progression save and load through a storage container opened asynchronously and polled
 * across frames, and hands a finished score to the high-score components. A switch on
 * CurrentGameState updates the active screen: Play runs scrolling, level-data parsing, bullets,
 * enemies, powerups, particles and checkpoints, while the menu screens only keep a starfield
 * moving. Music control and base.Update follow, except on the frame a progression save completes,
 * which returns early.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using System.Threading;
#endregion

namespace RocketXNA
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class RocketXNA : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Called once per frame by the XNA game loop. Much of what it reads and writes is shared
        /// with the rest of this partial class: request flags such as ProgressionSaveRequested,
        /// loadingTicks, the background layers and the entity lists. The order of the regions below
        /// matters, because earlier regions can change CurrentGameState before the switch reads it
        /// in the same call.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            // Seconds since the previous Update, for example about 0.0167 at 60 frames per second.
            // Background layers, the warp timer, the checkpoint countdown and the credits roll are
            // scaled by it. loadingTicks, timeSinceLastPowerup, currentYPosition and the
            // scroll-speed easing step once per call, whatever the frame length.
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // A slot whose name is still its placeholder or the not-signed-in text is looked up
            // again through NameFromPlayer on every call, so a gamer who signs in later is picked
            // up without a separate event. Once the lookup returns any other string, the slot
            // stops being refreshed.
            if ( playerName[0] == "Player1" || playerName[0] == "* Not Signed In *" )
            {
                playerName[0] = NameFromPlayer(controllingPlayer[0]);
            }
            // The same refresh for the second slot. Each slot compares against its own numbered
            // placeholder and reads its own entry of controllingPlayer.
            if ( playerName[1] == "Player2" || playerName[1] == "* Not Signed In *" )
            {
                playerName[1] = NameFromPlayer(controllingPlayer[1]);
            }
            if ( playerName[2] == "Player3" || playerName[2] == "* Not Signed In *" )
            {
                playerName[2] = NameFromPlayer(controllingPlayer[2]);
            }
            if ( playerName[3] == "Player4" || playerName[3] == "* Not Signed In *" )
            {
                playerName[3] = NameFromPlayer(controllingPlayer[3]);
            }
            // The permission is retried every frame until CanPlayerViewLiveScores returns true for
            // the first controlling player. After that it stays latched and is not queried again
            // in this method.
            if ( canViewGlobalScores == false )
            {
                canViewGlobalScores = CanPlayerViewLiveScores( controllingPlayer[0] );
            }

            // Input runs before the splash-screen check, so Controls is called on splash frames
            // too. It can change CurrentGameState before the check below reads it.
            Controls(gameTime, elapsed);

            /* Nothing else runs while the splash screen is up */
            if ( CurrentGameState == GameState.SplashScreen )
            {
                // base.Update is still called before leaving, so the GameComponents registered in
                // Components keep updating while the splash is shown.
                base.Update( gameTime );
                return;
            }

            #region trial and purchase
            // awaitingPurchase is set as soon as the game is seen running in trial mode. The block
            // further down uses it to catch the first frame on which Guide.IsTrialMode is false,
            // meaning the game has been bought.
            if ( awaitingPurchase == false && Guide.IsTrialMode )
            {
                awaitingPurchase = true;
            }
            // This check runs every frame outside the switch. Once the first player has no
            // continues left while the stage-lost screen is showing, the state moves on to the
            // game-over screen. With Continues at 0 or below, LoseStage cannot last beyond this
            // line.
            if ( players[0].Continues <= 0 && CurrentGameState == GameState.LoseStage )
            {
                CurrentGameState = GameState.LoseGame;
            }
            /* The game was bought while it was running */
            if ( awaitingPurchase == true && !Guide.IsTrialMode )
            {
                // A purchase made from the purchase screen returns the player to NextGameState,
                // the screen queued when the purchase screen was opened. The demo-end path below
                // queues MainMenu.
                if ( CurrentGameState == GameState.PurchaseGame )
                {
                    menuTexture = null;
                    CurrentGameState = NextGameState;
                }
                else
                {
                    // When the game is bought from any other screen, the menu selection is reset
                    // only if the main menu was already showing. In every case the player lands on
                    // the main menu, with the choice range set to 0 to 2 by the two lines below.
                    if ( CurrentGameState == GameState.MainMenu )
                    {
                        mainMenuCurrentSelection = 0;
                        minChoice = 0;
                        maxChoice = 5;
                    }
                    minChoice = 0;
                    maxChoice = 2;
                    CurrentGameState = GameState.MainMenu;
                }
                // A confirmation sound, played only when sound effects are on. It is the same
                // GetContinue cue used when a checkpoint is reached.
                if ( sfxON )
                {
                    Sounds.PlaySound( "GetContinue" );
                }
                // Clearing the flag makes this block run once per purchase. Trial mode is now off,
                // so the line above that sets the flag can no longer fire. menuTexture is dropped
                // here as in the other screen changes made in this method.
                awaitingPurchase = false;
                menuTexture = null;
            }
            // The level advance waits until a load is in progress and loadingTicks has passed 1.0.
            // loadingTicks grows by 0.05 per Update, so this happens on about the twenty-first
            // call after loading starts, roughly a third of a second at 60 frames per second.
            // loadNextLevel is cleared first, so the advance happens once per load.
            if ( loadNextLevel == true && isLoading == true && loadingTicks > 1.0f )
            {
                loadNextLevel = false;
                // In trial mode the level advances only while currentDemoStage is below the number
                // of entries in unlockedDemoStages. The full game advances with no such limit.
                if ( Guide.IsTrialMode )
                {
                    if ( currentDemoStage < unlockedDemoStages.Length )
                    {
                        AdvanceLevel();
                    }
                    /* The demo has run out of stages */
                    if ( currentDemoStage == -1 )
                    {
                        // A currentDemoStage of -1 sends the trial player to the purchase screen,
                        // with MainMenu queued as the screen to return to once the purchase block
                        // above sees the game bought.
                        menuTexture = null;
                        CurrentGameState = GameState.PurchaseGame;
                        NextGameState = GameState.MainMenu;
                    }
                }
                else
                {
                    AdvanceLevel();
                }
            }
            // cannotPurchaseTimer counts down at half of real time, so a value of 1.0 lasts two
            // seconds. It is decremented only while positive, so it can end slightly below zero
            // but then stops changing.
            if ( cannotPurchaseTimer > 0 )
            {
                cannotPurchaseTimer -= 0.5f * elapsed;
            }
            // Once gameplay starts, the held curStory object is released, so story data does not
            // carry into Play.
            if ( CurrentGameState == GameState.Play && curStory != null )
            {
                curStory = null;
            }
            #endregion trial and purchase

            #region profile loading
            #region progression
            /* if trial mode, don't process any progression */
            if ( !Guide.IsTrialMode )
            {
                // Any exception thrown while opening, reading or writing the storage container is
                // caught below and rethrown as a plain Exception that carries the original error
                // text. A storage failure therefore ends the game with that message instead of
                // being skipped.
                try
                {
                    // Storage work is held back while the Guide overlay is visible. The requests
                    // stay pending and are tried again on the first frame after the Guide closes.
                    if ( !Guide.IsVisible )
                    {
                        // The save path is taken when a save was requested and storage is open. It
                        // comes before the load path below, and on completion it returns from
                        // Update before the load checks run.
                        if ( ProgressionSaveRequested == true && storageOpen == true )
                        {
                            // If no device is selected, or the device has been disconnected,
                            // nothing happens and the request waits for a later frame.
                            if ( deviceManager.Device != null && deviceManager.Device.IsConnected )
                            {
                                // asyncResult is a field, not a local. BeginOpenContainer is
                                // therefore called once, and the same pending operation is polled
                                // on each following frame. The save and load paths share it, which
                                // is why each sets it back to null after EndOpenContainer.
                                if ( asyncResult == null )
                                {
                                    asyncResult = deviceManager.Device.BeginOpenContainer( "RocketEPISODE1", null, null );
                                }
                                // Until the container has finished opening, this check fails and
                                // the frame carries on normally. The save completes on some later
                                // Update.
                                if ( asyncResult.IsCompleted )
                                {
                                    // EndOpenContainer is called only after IsCompleted is true,
                                    // so the call does not wait on the device inside the game
                                    // loop.
                                    StorageContainer container = deviceManager.Device.EndOpenContainer( asyncResult );

                                    StageProgressionData stage = new StageProgressionData();
                                    // currentUnlockedStage is overwritten with CurrentLevel. It is
                                    // not compared with the value it held before.
                                    currentUnlockedStage = CurrentLevel;

                                    // The level is stored as a 16-bit value, so levels up to 32767
                                    // are saved and read back unchanged.
                                    stage.currentStage = ( Int16 )( CurrentLevel );

                                    SaveProgressionSettings( stage, container );
                                    // The container is disposed straight after writing.
                                    // asyncResult is then cleared, so the next open starts a new
                                    // BeginOpenContainer operation.
                                    container.Dispose();
                                    asyncResult = null;

                                    // A completed save becomes a load request, so the progression
                                    // just written is read back through the load path on a later
                                    // frame.
                                    ProgressionSaveRequested = false;
                                    ProgressionLoadRequested = true;
                                    // Returning here skips everything else this frame, including
                                    // the screen switch, the music handling and base.Update. The
                                    // next call runs normally.
                                    return;
                                }
                            }
                        }
                        else if ( storageOpen == false && ProgressionSaveRequested == true )
                        {
                            // Without open storage, the save only updates the in-memory unlocked
                            // stage. ProgressionSaveRequested is not cleared on this path, so this
                            // copy repeats every frame while the request stands.
                            currentUnlockedStage = CurrentLevel;
                        }

                        // The load path needs a pending load, open storage and no pending
                        // initialisation request. A pending ProgressionInitRequested blocks this
                        // branch entirely.
                        if ( ProgressionLoadRequested == true && ProgressionInitRequested == false && storageOpen == true )
                        {
                            if ( deviceManager.Device != null && deviceManager.Device.IsConnected )
                            {
                                // This uses the same shared asyncResult as the save path: the open
                                // is begun once, then checked on each frame until it completes.
                                if ( asyncResult == null )
                                {
                                    asyncResult = deviceManager.Device.BeginOpenContainer( "RocketEPISODE1", null, null );
                                }
                                if ( asyncResult.IsCompleted )
                                {
                                    StorageContainer container = deviceManager.Device.EndOpenContainer( asyncResult );

                                    // The stage read from the container becomes both the current
                                    // level and the unlocked stage, replacing whatever was held in
                                    // memory.
                                    StageProgressionData stage = LoadProgressionSettings( container );
                                    CurrentLevel = stage.currentStage;
                                    currentUnlockedStage = stage.currentStage;
                                    container.Dispose();
                                    // asyncResult is cleared, so the next storage request begins a
                                    // new open operation.
                                    asyncResult = null;
                                }
                            }
                        }
                        else if ( storageOpen == false && ProgressionLoadRequested == true )
                        {
                            // Without storage, the load request is dropped unless an
                            // initialisation is pending, and the level falls back to the stage
                            // remembered in memory. For example, a save made with storage closed
                            // and CurrentLevel 5 sets currentUnlockedStage to 5, and this branch
                            // then restores CurrentLevel to 5.
                            if ( ProgressionInitRequested == false )
                            {
                                ProgressionLoadRequested = false;
                            }
                            CurrentLevel = currentUnlockedStage;
                        }
                    }
                }
                catch ( Exception error )
                {
                    // The original exception is turned into text with ToString and appended to the
                    // message. It is not attached as an inner exception, so its stack trace
                    // survives only inside the message string.
                    throw new Exception( "There was an error saving or loading game progress | ERROR TEXT: " + error.ToString() );
                }
            }
            else
            {
                // In trial mode no progression is kept. All three requests are discarded every
                // frame, so nothing queued during the trial reaches storage.
                ProgressionInitRequested = false;
                ProgressionSaveRequested = false;
                ProgressionLoadRequested = false;
            }
            #endregion progression
            #region highscore
            // High-score handling also waits while the Guide overlay is visible.
            if ( !Guide.IsVisible )
            {
                /* Signal to save score data */
                if ( ScoreSaveRequested == true && storageOpen == true )
                {
                    if ( !Guide.IsVisible )
                    {
                        /* Save the score before opening the scoreboard */
                        HighscoreComponent.Global.SetNewScore( controllingPlayer[0], players[0].score, "" );

                        // The request is cleared straight after the first player's score is
                        // submitted, so the score is sent once.
                        ScoreSaveRequested = false;

                        /* Wait until the updated high scores have loaded */
                        while ( hsc_.HasReadFile == false || hsc_.SaveSoon == true )
                        {
                            // This loop calls hsc_.Update directly inside the current Update call.
                            // It keeps going until the file has been read and no save is pending,
                            // so this frame does not finish until the high-score component reports
                            // both.
                            hsc_.Update( gameTime );
                        }

                        // The text manager and the high-score component are disposed, and fresh
                        // instances are added to Components. The new HighscoreComponent is created
                        // with the same storage name the progression save uses.
                        if ( hsc_ != null )
                        {
                            TextManager.Global.Dispose();
                            Components.Add( new TextManager( this ) );

                            hsc_.Dispose();

                            HighscoreComponent newHighscores = new HighscoreComponent( this, null, "RocketEPISODE1" );
                            Components.Add( newHighscores );
                        }

                        // The state change and ScoreLoadRequested make the load block just below
                        // run in this same Update call, because storageOpen is still true.
                        menuTexture = null;
                        CurrentGameState = GameState.HighScores;
                        ScoreLoadRequested = true;
                    }
                }
                // This block is reached either from the save step above on the same frame or from
                // a load request set elsewhere. It initialises the online scores, calls Rebuild
                // and starts the high-score device selector before showing the high-score screen.
                // The request is cleared so this runs once.
                if ( ScoreLoadRequested == true && storageOpen == true )
                {
                    InitOnlineHighscores();
                    Rebuild();
                    /* Start the device selector immediately */
                    HighscoreComponent.Global.InitDeviceSelector();

                    menuTexture = null;
                    ScoreLoadRequested = false;
                    CurrentGameState = GameState.HighScores;
                }
            }
            #endregion highscore
            #endregion profile loading

            #region loading timeout
            /* If a level was just loaded, count to make sure things don't jump all over the place */
            if ( isLoading == true )
            {
                // loadingTicks advances 0.05 per call, not per second, so the length of the
                // loading window depends on frame rate. 3.0 is reached after 60 calls, one second
                // at 60 frames per second. During this window Play keeps the health and special
                // bars hidden, and the level advance above can fire once loadingTicks passes 1.0.
                if ( loadingTicks < 3.0f )
                {
                    loadingTicks += 0.05f;
                }
                else
                {
                    // loadingTicks is reset to 0 so the next load starts from the beginning. Play
                    // activates the bars on the first frame that isLoading is false.
                    isLoading = false;
                    loadingTicks = 0;
                }
            }
            #endregion loading timeout
            #region convenience stuff
            // The first player's accuracy, as the percentage of shots fired that were not missed.
            // For example, 20 fired and 5 missed gives (20 - 5) / 20 * 100 = 75. 3 fired and 1
            // missed gives 66.67, which the int cast truncates to 66. With nothing fired, or no
            // misses, the value is 100.
            if ( players[0].shotsFired > 0 && players[0].shotsMissed > 0 )
            {
                players[0].shotPercentage = ( int )( ( ( float )players[0].shotsFired - players[0].shotsMissed ) / players[0].shotsFired * 100.0f );
            }
            else
            {
                players[0].shotPercentage = 100.0f;
            }
            #endregion convenience stuff
            #region "press A to start"-like AND "press any key to continue"
            // The per-state switch runs only while no controller disconnect is flagged, the base
            // tutorial is closed and the game window is active. Otherwise every state, Play
            // included, is frozen for that frame, while the code above and the music handling
            // below still run.
            if ( disconnectDetected == false
                && baseTutorialOpen == false
                && this.IsActive == true )
                switch ( CurrentGameState )
                {
                    #region Warp
                    // Warp is a timed transition into a stage. It clears powerups and bullets,
                    // picks a vertical or horizontal starfield at random, scrolls it fast for
                    // about three seconds and then hands over to Play.
                    case GameState.Warp:
                        // Bloom preset 0 is used during warp and when the player is weak in Play.
                        // Each of the menu screens below uses preset 5.
                        bloomSettingsIndex = 0;

                        // Both bars stay hidden through the whole warp. Play turns them back on
                        // once loading has ended.
                        playerHealthbar.mActive = false;
                        playerSpecialbar.mActive = false;

                        if ( CurrentGameState == GameState.Warp )
                        {
                            // bgTransitionTimer grows by half the elapsed seconds, so it takes
                            // three seconds of warp to reach 1.5.
                            if ( bgTransitionTimer < 1.5 )
                            {
                                /* Change the bg to a randomly selected in-game BG */
                                if ( lastBGstate == bgState.Normal )
                                {
                                    // lastBGstate is Normal on the first warp frame after Play,
                                    // which forces it to Normal. The clearing and the random
                                    // direction pick therefore happen once per warp, because the
                                    // reload block below then sets lastBGstate to the chosen
                                    // scroll state.
                                    powerups.Clear();
                                    bullets.Clear();

                                    /* Between vertical and horizontal, we will have a smoke/fog effect before going into it. */
                                    int z = random.Next( 100 );
                                    // random.Next(100) returns 0 to 99. Values 0 to 49 pick
                                    // vertical and 50 to 99 pick horizontal, an even split.
                                    if ( z < 50 )
                                    {
                                        currentBGstate = bgState.vScroll;
                                    }
                                    else
                                    {
                                        currentBGstate = bgState.hScroll;
                                    }
                                }

                                bgTransitionTimer += 0.5f * elapsed;
                            }
                            else
                            {
                                // When the warp into the stage with CurrentLevel 7 ends, the base
                                // tutorial opens. The guard above the switch then pauses all state
                                // updates until the tutorial is closed.
                                if ( CurrentLevel == 7 )
                                {
                                    baseTutorialOpen = true;
                                }
                                // The hand-off resets the background to Normal and the timer to 0
                                // for the next warp. lastBGstate still holds the scroll state, so
                                // the reload block below runs once more in this frame with Normal:
                                // it loads the textures, but no layer case matches.
                                CurrentGameState = GameState.Play;
                                currentBGstate = bgState.Normal;
                                bgTransitionTimer = 0;
                            }
                            /* Only re-load the bg when it is different */
                            if ( lastBGstate != currentBGstate )
                            {
                                // The same three starfield textures are loaded for both scroll
                                // directions. Only the axis used in the update below differs.
                                backgroundScrollingTexture = Content.Load<Texture2D>( "StarField" );
                                backgroundScrollingTexture2 = Content.Load<Texture2D>( "StarFieldGreenV" );
                                backgroundScrollingTexture3 = Content.Load<Texture2D>( "StarFieldNeonBlueV" );

                                // A layer can be null, because Play sets a layer to null when its
                                // texture is missing. Null layers are recreated before anything is
                                // loaded into them.
                                if ( myBackgroundLayer1 == null )
                                {
                                    myBackgroundLayer1 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer2 == null )
                                {
                                    myBackgroundLayer2 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer3 == null )
                                {
                                    myBackgroundLayer3 = new ScrollingBackground();
                                }

                                // The two cases load identical textures, and the direction is
                                // applied only by UpdateY or UpdateX below. A Normal state matches
                                // neither case, so no layer is loaded.
                                switch ( currentBGstate )
                                {
                                    case bgState.vScroll:
                                        myBackgroundLayer1.Load( graphics.GraphicsDevice, backgroundScrollingTexture );
                                        myBackgroundLayer2.Load( graphics.GraphicsDevice, backgroundScrollingTexture2 );
                                        myBackgroundLayer3.Load( graphics.GraphicsDevice, backgroundScrollingTexture3 );
                                        break;

                                    case bgState.hScroll:
                                        myBackgroundLayer1.Load( graphics.GraphicsDevice, backgroundScrollingTexture );
                                        myBackgroundLayer2.Load( graphics.GraphicsDevice, backgroundScrollingTexture2 );
                                        myBackgroundLayer3.Load( graphics.GraphicsDevice, backgroundScrollingTexture3 );
                                        break;
                                }
                                // Recording the state stops this reload from repeating on later
                                // frames of the same warp.
                                lastBGstate = currentBGstate;
                            }
                            /* Update the bg (even if transition */
                            switch ( currentBGstate )
                            {
                                case bgState.vScroll:
                                    // Warp layers move at 1000, 1400 and 1700 per second times
                                    // elapsed. At 60 frames per second that is about 16.7, 23.3
                                    // and 28.3 per frame, and the different speeds give the
                                    // parallax.
                                    myBackgroundLayer1.UpdateY( elapsed * 1000 );
                                    myBackgroundLayer2.UpdateY( elapsed * 1400 );
                                    myBackgroundLayer3.UpdateY( elapsed * 1700 );
                                    break;

                                case bgState.hScroll:
                                    // A horizontal warp uses the same three speeds along X.
                                    myBackgroundLayer1.UpdateX( elapsed * 1000 );
                                    myBackgroundLayer2.UpdateX( elapsed * 1400 );
                                    myBackgroundLayer3.UpdateX( elapsed * 1700 );
                                    break;
                            }
                        }
                        break;
                    #endregion Warp
                    #region Play
                    // Play is the main gameplay frame. Its steps run in a fixed order: HUD and
                    // bloom, background texture sync and scrolling, wall loading, bullets, enemy
                    // spawning or level parsing, enemy updates and deaths, powerups, particles,
                    // the game clock, the checkpoint countdown and last the checkpoint detection.
                    case GameState.Play:
                        {
                            // Both bars stay hidden while a level is still loading.
                            if ( isLoading == true )
                            {
                                playerHealthbar.mActive = false;
                                playerSpecialbar.mActive = false;
                            }
                            /* Don't ever re-load this unless we have exited the pause state  */
                            if ( menuTexture != null )
                            {
                                // Any menu texture left over from the pause screen or another
                                // screen is dropped on entering Play.
                                menuTexture = null;
                            }

                            /* Force Normal bg */
                            currentBGstate = bgState.Normal;
                            // Both background states are forced to Normal on every Play frame.
                            // Leaving Play for a menu or a warp therefore always triggers that
                            // screen's texture reload.
                            lastBGstate = bgState.Normal;

                            /* Blur the screen when the player is weak, to introduce a chaotic mood */
                            if ( playerHealthbar.mCurrentHealth < 40 )
                            {
                                // The bloom preset depends on the health bar's value: below 40
                                // uses preset 0, and 40 or above uses preset 5. The value read
                                // here was set on an earlier Play frame by the bar update below.
                                bloomSettingsIndex = 0;
                            }
                            /* Otherwise, just have an intense bloom */
                            else
                            {
                                bloomSettingsIndex = 5;
                            }

                            /* When they first enter the stage, load the healthbar, and position it
                               within the Safe Area  */
                            if ( playerHealthbar.mActive == false && isLoading == false )
                            {
                                // On the first frame after loading ends, the bar is activated and
                                // placed at the safe area's left edge, one score-font line below
                                // its top. mCurrentHealth is not filled on this frame; the else
                                // branch fills it from the next frame on.
                                playerHealthbar.mActive = true;
                                playerHealthbar.position = new Vector2( safeBounds.Left,
                                                                             safeBounds.Top + ( ScoreFont.LineSpacing ) );
                            }
                            else
                            {
                                // Health is scaled so that a Health of 15 shows as 100 on the bar.
                                playerHealthbar.mCurrentHealth = ( int )( ( players[0].Health / 15 ) * 100 );
                            }
                            if ( playerSpecialbar.mActive == false && isLoading == false )
                            {
                                // The special bar sits directly below the health bar, offset by
                                // the font's line spacing plus the health bar's height.
                                playerSpecialbar.mActive = true;
                                playerSpecialbar.position = new Vector2( safeBounds.Left,
                                                                              safeBounds.Top + ( ScoreFont.LineSpacing + playerHealthbar.height ) );
                            }
                            else
                            {
                                // Weapon energy is scaled so that a reserve of 1000 shows as 100.
                                playerSpecialbar.mCurrentHealth = ( int )( ( players[0].weaponEnergyReserve / 1000 ) * 100 );
                            }

                            /* 0: normal
                             * 1: swirl
                             * 2: planet
                             * 3: constellation
                             * */
                            int backgroundExtraType = 0;
                            // The switch uses CurrentLevel + 1, so the swirl settings apply to
                            // CurrentLevel 8, 9 and 10, and the planet settings to 13 and 14. Type
                            // 3 is listed in the comment above, but no level selects it here.
                            switch ( CurrentLevel + 1 )
                            {
                                case 9: backgroundExtraType = 1; break;
                                case 10: backgroundExtraType = 1; break;
                                case 11: backgroundExtraType = 1; break;
                                case 14: backgroundExtraType = 2; break;
                                case 15: backgroundExtraType = 2; break;
                            }
                            switch ( backgroundExtraType )
                            {
                                // Both extra types rotate by 0.02 per second of elapsed time.
                                // Swirl sets the scale to 2.5 and planet sets it to 1.0. Levels
                                // with type 0 leave rotation and scale unchanged.
                                case 1: backgroundExtra1_Rotation += elapsed * 0.02f; backgroundExtra1_Scale = 2.5f; break;
                                case 2: backgroundExtra1_Rotation += elapsed * 0.02f; backgroundExtra1_Scale = 1.0f; break;
                                case 3: break;
                                default: break;
                            }

                            /* Update the background image if it has changed */
                            if ( backgroundScrollingTexture != previousBackgroundScrollingTexture )
                            {
                                // The previous texture fields hold the level's textures. When a
                                // current texture differs from its previous one, for example after
                                // the menu or warp code loaded the starfield, it is set back to
                                // the previous one and the layers are marked for reload.
                                backgroundScrollingTexture = previousBackgroundScrollingTexture;
                                scrollingBackgroundLoaded = false;
                            }
                            if ( backgroundScrollingTexture2 != previousBackgroundScrollingTexture2 )
                            {
                                backgroundScrollingTexture2 = previousBackgroundScrollingTexture2;
                                scrollingBackgroundLoaded = false;
                            }
                            if ( backgroundScrollingTexture3 != previousBackgroundScrollingTexture3 )
                            {
                                backgroundScrollingTexture3 = previousBackgroundScrollingTexture3;
                                scrollingBackgroundLoaded = false;
                            }
                            // Background work runs only if at least one of the three textures is
                            // set.
                            if ( backgroundScrollingTexture != null ||
                                 backgroundScrollingTexture2 != null ||
                                 backgroundScrollingTexture3 != null )
                            {
                                // The layers are reloaded once per change. A layer whose texture
                                // is null is set to null, which drops it from the scrolling below;
                                // the menu and warp code recreate null layers before using them.
                                if ( scrollingBackgroundLoaded == false )
                                {
                                    if ( backgroundScrollingTexture != null )
                                    {
                                        myBackgroundLayer1.Load( graphics.GraphicsDevice, backgroundScrollingTexture );
                                    }
                                    else
                                    {
                                        myBackgroundLayer1 = null;
                                    }
                                    if ( backgroundScrollingTexture2 != null )
                                    {
                                        myBackgroundLayer2.Load( graphics.GraphicsDevice, backgroundScrollingTexture2 );
                                    }
                                    else
                                    {
                                        myBackgroundLayer2 = null;
                                    }
                                    if ( backgroundScrollingTexture3 != null )
                                    {
                                        myBackgroundLayer3.Load( graphics.GraphicsDevice, backgroundScrollingTexture3 );
                                    }
                                    else
                                    {
                                        myBackgroundLayer3 = null;
                                    }
                                    scrollingBackgroundLoaded = true;
                                }
                                // While a checkpoint countdown runs, several things stop moving:
                                // the background, the walls, enemies on plain scrolling levels,
                                // and powerups on scrolling levels. Each of them is gated on
                                // Checkpoint_Counter being 0 or less.
                                if ( Checkpoint_Counter <= 0 )
                                {
                                    // The speed eases toward baseScrollSpeed by 0.05 per call. For
                                    // example, with baseScrollSpeed 2 and currentScrollSpeed 3, it
                                    // becomes 2.95, then 2.90, and reaches 2 after 20 calls.
                                    if ( currentScrollSpeed < baseScrollSpeed )
                                    { currentScrollSpeed += 0.05f; }
                                    if ( currentScrollSpeed > baseScrollSpeed )
                                    { currentScrollSpeed -= 0.05f; }

                                    // The clamp keeps the speed between 0.5 and four times
                                    // baseScrollSpeed, whatever raised it elsewhere. With a base
                                    // of 2 the range is 0.5 to 8.
                                    currentScrollSpeed = MathHelper.Clamp( currentScrollSpeed, 0.5f,
                                                                                baseScrollSpeed * 4 );
                                    if ( myBackgroundLayer1 != null )
                                    {
                                        // The three layers move at 50, 75 and 100 times the scroll
                                        // speed per second. With speed 2 at 60 frames per second,
                                        // that is about 1.7, 2.5 and 3.3 per frame.
                                        myBackgroundLayer1.UpdateY( elapsed * ( currentScrollSpeed * 50.0f ) );
                                    }
                                    if ( myBackgroundLayer2 != null )
                                    {
                                        myBackgroundLayer2.UpdateY( elapsed * ( currentScrollSpeed * 75.0f ) );
                                    }
                                    if ( myBackgroundLayer3 != null )
                                    {
                                        myBackgroundLayer3.UpdateY( elapsed * ( currentScrollSpeed * 100.0f ) );
                                    }
                                    // currentYPosition advances by the scroll speed per call, not
                                    // per second. Walls, enemies and powerups are moved the same
                                    // way, so level objects stay in step with this offset, while
                                    // the layers above use elapsed time.
                                    currentYPosition += currentScrollSpeed;
                                }
                            }

                            /* Load walls on scrolling stages */
                            if ( currentLevelType == levelType.Scrolling
                                ||
                                 currentLevelType == levelType.ScrollingBossStage )
                            {
                                /* Load walls if it hasn't been already */
                                if ( scrollingBlocksLoaded == false )
                                {
                                    // Level walls are built once from levelData. Each string is
                                    // one row, and each character is one 32-pixel cell.
                                    blocks.Clear();
                                    Block block = new Block();
                                    // Rows are walked from last to first. Row i is placed 32 * i
                                    // pixels above currentYPosition, so row 0 sits at the current
                                    // offset and later rows lie further up, off the top, waiting
                                    // to scroll in.
                                    for ( int i = ( levelData.Count - 1 ); i > -1; i-- )
                                    {
                                        for ( int j = 0; j < levelData[i].Length; j++ )
                                        {
                                            // For example, with currentYPosition 0, the character
                                            // at row 2, column 3 lands at (96, -64).
                                            Vector2 pos = new Vector2( j * 32, -( i * 32 ) + currentYPosition );
                                            // Each character is read as a one-character string.
                                            // Only A, B, C, I, J and K make a wall, each with its
                                            // own sprite index. Any other character is skipped
                                            // here; the enemy and powerup codes are read by the
                                            // parsers further down.
                                            switch ( levelData[i].Substring( j, 1 ) )
                                            {
                                                case "A":
                                                    block = new Block();
                                                    block.position = pos;
                                                    block.spriteRef = 52;
                                                    blocks.Add( block );
                                                    break;
                                                case "B":
                                                    block = new Block();
                                                    block.position = pos;
                                                    block.spriteRef = 56;
                                                    blocks.Add( block );
                                                    break;
                                                case "C":
                                                    block = new Block();
                                                    block.position = pos;
                                                    block.spriteRef = 57;
                                                    blocks.Add( block );
                                                    break;
                                                case "I":
                                                    block = new Block();
                                                    block.position = pos;
                                                    block.spriteRef = 48;
                                                    blocks.Add( block );
                                                    break;
                                                case "J":
                                                    block = new Block();
                                                    block.position = pos;
                                                    block.spriteRef = 49;
                                                    blocks.Add( block );
                                                    break;
                                                case "K":
                                                    block = new Block();
                                                    block.position = pos;
                                                    block.spriteRef = 50;
                                                    blocks.Add( block );
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }
                                    }
                                    // The flag must be cleared before the walls are built again,
                                    // and a rebuild places them relative to currentYPosition at
                                    // that moment.
                                    scrollingBlocksLoaded = true;
                                }
                                else
                                {
                                    // After loading, every block moves down by the scroll speed on
                                    // each call unless a countdown is running. Blocks do not move
                                    // on the frame they are built.
                                    foreach ( Block blk in blocks )
                                    {
                                        if ( Checkpoint_Counter <= 0 )
                                        {
                                            blk.position.Y += currentScrollSpeed;
                                        }
                                    }
                                }
                            }

                            // During a checkpoint countdown, all bullets are removed at once,
                            // including bombs in flight.
                            if ( Checkpoint_Counter > 0 )
                            {
                                /* Immediately despawn any bullets */
                                if ( bullets.Count > 0 )
                                {
                                    bullets.Clear();
                                }
                            }
                            else
                            {
                                // Bullets are walked with foreach, and removing one ends the loop
                                // with break, because going on after List.Remove would make the
                                // enumerator throw. At most one bullet is removed per call, and
                                // the bullets after it in the list skip their Update until the
                                // next call.
                                foreach ( Bullet bullet in bullets )
                                {
                                    bullet.Update();
                                    /* Remove bullets here, before the end of the game loop,
                                     * because otherwise the game will crash trying to remove
                                     * bullets it already removed. */
                                    if ( bullet.Position.Y < 0 || bullet.Position.Y > safeBounds.Bottom
                                        || bullet.isBomb == true )
                                    {
                                        // The outer condition catches every bomb on every frame,
                                        // plus bullets above the top or below the safe area's
                                        // bottom. Bombs are then handled according to their state.
                                        if ( bullet.isBomb == true )
                                        {
                                            // An exploding bomb takes two frames to finish. The
                                            // first marks bombExploded and continues; the second
                                            // plays the explosion sound and removes the bomb.
                                            if ( bullet.bombExploding == true )
                                            {
                                                /* Once we notice it is time to explode, do it next */
                                                if ( bullet.bombExploded == false )
                                                {
                                                    bullet.bombExploded = true;
                                                    // continue skips the wall check for this bomb, and
                                                    // the bomb stays in the list for one more frame,
                                                    // marked as exploded. Because every bomb ends in
                                                    // continue or break before that point, bombs never
                                                    // reach the wall check.
                                                    continue;
                                                }
                                                /* Then remove it forever */
                                                else
                                                {
                                                    if ( sfxON )
                                                    {
                                                        Sounds.PlaySound( "BombExplosion" );
                                                    }
                                                    bullets.Remove( bullet );
                                                    break; // Avoid Invalid Index Exception
                                                }
                                            }
                                            else
                                            {
                                                // A bomb that is not exploding stays in the list
                                                // untouched, even when it is off-screen.
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            // An ordinary bullet outside the vertical bounds is
                                            // removed. Its horizontal position is not checked.
                                            bullets.Remove( bullet );
                                            break; // Avoid Invalid Index Exception
                                        }
                                    }

                                    // Wall hits are tested only on plain scrolling levels.
                                    // Scrolling boss stages load walls too, but their bullets are
                                    // not checked against them.
                                    if ( currentLevelType == levelType.Scrolling )
                                    {
                                        if ( CheckWallCollisions( bullet ) == true )
                                        {
                                            // A wall hit spawns a small impact burst at the
                                            // bullet, plays a hit sound and removes the bullet,
                                            // which again ends the loop.
                                            particleSystems.Add( new ExplosionParticleSystem( bullet.Position,
                                                                                    ExplosionParticleSystem.particleSystemType.impact_small ) );
                                            if ( sfxON )
                                            {
                                                Sounds.PlaySound( "Ship_Hit_1" );
                                            }
                                            bullets.Remove( bullet );
                                            break; // Avoid Invalid Index Exception
                                        }
                                    }
                                }
                            }

                            switch ( currentLevelType )
                            {
                                // Stationary levels add at most one enemy per call. They keep
                                // adding until the stage total has been added, and only while
                                // fewer than maxEnemiesOnscreen are present.
                                case levelType.Stationary:
                                    // Spawn new enemies
                                    if ( numberOfenemiesAdded < numberOfenemiesThisStage &&
                                        enemies.Count < maxEnemiesOnscreen )
                                    {
                                        int y = 0;
                                        /* Be sure that if we are loading a stage with multiple
                                        * enemy types, we randomly select between those enemy types */
                                        y = random.Next( CurrentLevelEnemyTypes.Length );
                                        // The enemy type is chosen evenly from the level's list; a
                                        // list with one entry always gives that type. The new
                                        // enemy gets a random X between 0 and the window width
                                        // minus the sprite width, and starts one sprite height
                                        // above the top edge.
                                        Enemy enemy = new Enemy( ( byte )CurrentLevelEnemyTypes[y] );

                                        /* Randomize the Direction to travel in */
                                        y = random.Next( 100 );
                                        // The horizontal direction is an even split between left
                                        // (-1) and right (1).
                                        if ( y < 50 ) { enemy.xDir = -1; }
                                        else { enemy.xDir = 1; }

                                        /* Get a semi-random starting position for this new sprite */
                                        float startX1 = ( float )random.NextDouble() * ( base.Window.ClientBounds.Width - ( sprites[enemy.SpriteRef].texture.Width ) );
                                        /* Offset the top, so they can enter the screen */
                                        enemy.Position = new Vector2( startX1, -( sprites[enemy.SpriteRef].texture.Height ) );

                                        /* If this enemy has segments, set them up to stay with the "head" */
                                        if ( enemy.segments != null )
                                        {
                                            // Segments are lined up under the head's X and stacked
                                            // upward 32 pixels apart, so segment 0 shares the
                                            // head's position. With the head at Y -64, segments 0
                                            // to 3 sit at -64, -96, -128 and -160.
                                            if ( enemy.segments.Count > 0 )
                                            {
                                                for ( int i = 0; i < enemy.segments.Count; i++ )
                                                {
                                                    enemy.segments[i].Position.X = enemy.Position.X;
                                                    enemy.segments[i].Position.Y = enemy.Position.Y - ( 32 * i );
                                                }
                                            }
                                        }

                                        /* Add this enemy into the game. */
                                        enemies.Add( enemy );
                                        // numberOfenemiesAdded counts spawns, not survivors. A
                                        // kill frees room under the on-screen limit, but not in
                                        // the stage total.
                                        numberOfenemiesAdded++;
                                    }
                                    break;
                                // Scrolling levels place all their enemies at once from levelData
                                // instead of spawning them over time.
                                case levelType.Scrolling:
                                    if ( scrollingEnemiesLoaded == false )
                                    {
                                        // The list is cleared first, so the parsed layout replaces
                                        // any enemies left over.
                                        enemies.Clear();
                                        for ( int i = ( levelData.Count - 1 ); i > -1; i-- )
                                        {
                                            for ( int j = 0; j < levelData[i].Length; j++ )
                                            {
                                                // Positions use the same 32-pixel grid and
                                                // currentYPosition offset as the walls, so enemies
                                                // sit in the cells where the level data puts them.
                                                Vector2 pos = new Vector2( j * 32, -( i * 32 ) + currentYPosition );
                                                switch ( levelData[i].Substring( j, 1 ) )
                                                {
                                                    // D, E, F, G and H all create enemy type 11 and
                                                    // differ only in direction: left, right, up, down
                                                    // and still, as the comment after this case lists.
                                                    case "D":
                                                        Enemy leftEnemy = new Enemy( 11 );
                                                        leftEnemy.xDir = -1;
                                                        leftEnemy.yDir = 0;
                                                        leftEnemy.Position = pos;
                                                        enemies.Add( leftEnemy );
                                                        break;
                                                    case "E":
                                                        Enemy rightEnemy = new Enemy( 11 );
                                                        rightEnemy.xDir = 1;
                                                        rightEnemy.yDir = 0;
                                                        rightEnemy.Position = pos;
                                                        enemies.Add( rightEnemy );
                                                        break;
                                                    case "F":
                                                        Enemy upEnemy = new Enemy( 11 );
                                                        upEnemy.xDir = 0;
                                                        upEnemy.yDir = -1;
                                                        upEnemy.Position = pos;
                                                        enemies.Add( upEnemy );
                                                        break;
                                                    case "G":
                                                        Enemy downEnemy = new Enemy( 11 );
                                                        downEnemy.xDir = 0;
                                                        downEnemy.yDir = 1;
                                                        downEnemy.Position = pos;
                                                        enemies.Add( downEnemy );
                                                        break;
                                                    case "H":
                                                        Enemy stillEnemy = new Enemy( 11 );
                                                        stillEnemy.xDir = 0;
                                                        stillEnemy.yDir = 0;
                                                        stillEnemy.Position = pos;
                                                        enemies.Add( stillEnemy );
                                                        break;
                                                    // X makes a still enemy of type 0 at half scale.
                                                    case "X":
                                                        Enemy pointerTarget = new Enemy( 0 );
                                                        pointerTarget.xDir = 0;
                                                        pointerTarget.yDir = 0;
                                                        pointerTarget.Position = pos;
                                                        pointerTarget.Scale = 0.5F;
                                                        enemies.Add( pointerTarget );
                                                        break;
                                                    default:
                                                        break;
                                                }
                                            }
                                        }
                                        // The enemies are parsed once, until the flag is cleared,
                                        // in the same way as the walls.
                                        scrollingEnemiesLoaded = true;
                                    }
                                    break;
                                /* D = Left 
                                 * E = Right 
                                 * F = Up
                                 * G = Down
                                 * H = Remain Still
                                 * X = Pointer target*/

                                case levelType.ScrollingBossStage:
                                    // Spawn new enemies
                                    if ( numberOfenemiesAdded < numberOfenemiesThisStage &&
                                        enemies.Count < maxEnemiesOnscreen )
                                    {
                                        // Scrolling boss stages spawn enemies over time, exactly
                                        // as stationary levels do, while their walls still come
                                        // from levelData.
                                        int y = 0;
                                        /* Be sure that if we are loading a stage with multiple
                                        * enemy types, we randomly select between those enemy types */
                                        y = random.Next( CurrentLevelEnemyTypes.Length );
                                        Enemy enemy = new Enemy( ( byte )CurrentLevelEnemyTypes[y] );

                                        /* Randomize the Direction to travel in */
                                        y = random.Next( 100 );
                                        if ( y < 50 ) { enemy.xDir = -1; }
                                        else { enemy.xDir = 1; }

                                        /* Get a semi-random starting position for this new sprite */
                                        float startX1 = ( float )random.NextDouble() * ( base.Window.ClientBounds.Width - ( sprites[enemy.SpriteRef].texture.Width ) );
                                        /* Offset the top, so they can enter the screen */
                                        enemy.Position = new Vector2( startX1, -( sprites[enemy.SpriteRef].texture.Height ) );

                                        /* If this enemy has segments, set them up to stay with the "head" */
                                        if ( enemy.segments != null )
                                        {
                                            if ( enemy.segments.Count > 0 )
                                            {
                                                for ( int i = 0; i < enemy.segments.Count; i++ )
                                                {
                                                    enemy.segments[i].Position.X = enemy.Position.X;
                                                    enemy.segments[i].Position.Y = enemy.Position.Y - ( 32 * i );
                                                }
                                            }
                                        }

                                        /* Add this enemy into the game. */
                                        enemies.Add( enemy );
                                        // As on stationary levels, the count of added enemies is
                                        // what caps the stage total.
                                        numberOfenemiesAdded++;
                                    }
                                    break;
                            }

                            // Enemies are updated by index so that dead ones can be removed in
                            // place.
                            for ( int i = 0; i < enemies.Count; i++ )
                            {
                                enemies[i].Update( elapsed );
                                // Only plain scrolling levels carry enemies down with the terrain.
                                // On scrolling boss stages, enemies move only through their own
                                // Update.
                                if ( currentLevelType == levelType.Scrolling && Checkpoint_Counter <= 0 )
                                {
                                    enemies[i].Position.Y += currentScrollSpeed;
                                }

                                /* If this enemy has segments, see if any of them need to be destroyed */
                                if ( enemies[i].segments != null )
                                {
                                    if ( enemies[i].segments.Count > 0 )
                                    {
                                        // Dead segments are removed one at a time, each with a
                                        // small ring burst and a sound, while the head lives on.
                                        // j-- keeps the next segment from being skipped after the
                                        // list shifts.
                                        for ( int j = 0; j < enemies[i].segments.Count; j++ )
                                        {
                                            if ( enemies[i].segments[j].Health <= 0 )
                                            {
                                                ExplosionParticleSystem cur = new ExplosionParticleSystem( enemies[i].segments[j].Position, ExplosionParticleSystem.particleSystemType.small_ring );
                                                particleSystems.Add( cur );

                                                if ( sfxON )
                                                {
                                                    Sounds.PlaySound( "Ship_Explode_2" );
                                                }

                                                enemies[i].segments.RemoveAt( j );
                                                j--; // prevent skipping one here
                                            }
                                        }
                                    }
                                }

                                /* If this enemy has less than 0 Health, destroy it */
                                if ( enemies[i].Health <= 0 )
                                {

                                    // Every dead enemy gets a large cluster burst at its position.
                                    ExplosionParticleSystem explosion_ = new ExplosionParticleSystem( enemies[i].Position,
                                                                            ExplosionParticleSystem.particleSystemType.large_cluster );

                                    particleSystems.Add( explosion_ );
                                    /* Add a ring of particles to draw attention to bosses */
                                    switch ( enemies[i].enemyType )
                                    {
                                        // Each of the four boss types adds a second, large
                                        // explosion on top of the cluster. Every other type gets
                                        // only the cluster.
                                        case ( byte )enemyTypes.redBoss: // Triangle Boss
                                            {
                                                explosion_ = new ExplosionParticleSystem( enemies[i].Position,
                                                                            ExplosionParticleSystem.particleSystemType.explosion_large );

                                                particleSystems.Add( explosion_ );
                                                break;
                                            }
                                        case ( byte )enemyTypes.greenBoss: // Square Boss
                                            {
                                                explosion_ = new ExplosionParticleSystem( enemies[i].Position,
                                                                            ExplosionParticleSystem.particleSystemType.explosion_large );

                                                particleSystems.Add( explosion_ );
                                                break;
                                            }
                                        case ( byte )enemyTypes.purpleBoss: // Pentagon Boss
                                            {
                                                explosion_ = new ExplosionParticleSystem( enemies[i].Position,
                                                                            ExplosionParticleSystem.particleSystemType.explosion_large );

                                                particleSystems.Add( explosion_ );
                                                break;
                                            }
                                        case ( byte )enemyTypes.RedfinalBoss: // Hexagon Boss
                                            {
                                                explosion_ = new ExplosionParticleSystem( enemies[i].Position,
                                                                            ExplosionParticleSystem.particleSystemType.explosion_large );

                                                particleSystems.Add( explosion_ );
                                                break;
                                            }
                                    }

                                    if ( sfxON )
                                    {
                                        // The death sound's name comes from the enemy itself, so
                                        // each type can have its own sound.
                                        Sounds.PlaySound( enemies[i].Death_SoundEffectName );
                                    }

                                    // The enemy's value is added to both the score and
                                    // ContinueCounter. An enemy worth 50 raises each by 50.
                                    numberOfenemiesKilled++;
                                    players[0].score += enemies[i].value;
                                    players[0].ContinueCounter += enemies[i].value;

                                    /* Kill this Enemy */
                                    enemies.RemoveAt( i );
                                    // Stepping i back after RemoveAt makes the loop revisit slot
                                    // i, which now holds the next enemy.
                                    i--;
                                }
                            }

                            // Powerup spawning depends on the level type. Stationary levels roll
                            // at random, plain scrolling levels read powerups from the data, and
                            // boss stages roll with different odds.
                            switch ( currentLevelType )
                            {
                                /* Stationary levels spawn powerups randomly  */
                                case levelType.Stationary:
                                    // timeSinceLastPowerup counts calls and grows only while this
                                    // gate is closed. After a spawn, at least 301 more calls pass
                                    // before the next roll, and no roll happens while five or more
                                    // powerups are out.
                                    if ( powerups.Count < 5 && timeSinceLastPowerup > 300 )
                                    {
                                        bool spawnChance = false;
                                        // For CurrentLevel 8, 13, 17, 18 and 19, spawnChance is
                                        // set true, which drops the remaining-enemy requirement
                                        // below. Every other level, including 14 to 16, leaves it
                                        // false.
                                        switch ( CurrentLevel )
                                        {
                                            /* Dont spawn random powerups for special-mechanic stages */
                                            case 8:
                                            case 13:
                                            case 17:
                                            case 18:
                                            case 19:
                                                spawnChance = true; break;
                                            case 14:
                                            case 15:
                                            case 16:
                                            default: break;
                                        }
                                        /* Every once in a while, make a powerup */
                                        if ( ( random.NextDouble() < 0.1f ) &&
                                            ( ( spawnChance == false && ( ( numberOfenemiesThisStage - numberOfenemiesKilled ) > 1 ) ) ||
                                            ( spawnChance == true ) ) )
                                        {
                                            // The 10% roll above, when spawnChance is false, also
                                            // needs at least two enemies not yet killed: with 20
                                            // in the stage and 19 killed, no powerup is made. The
                                            // new powerup starts as type 0, which the ranges below
                                            // may replace.
                                            Powerup new_powerup = new Powerup( 0 );

                                            bool spawnable = true;

                                            // t is 0 to 99 and picks the type by range: 0-24 gives
                                            // type 2, 25-39 keeps type 0, 40-49 gives type 1,
                                            // 50-59 type 0, 60-79 type 3, and 80-99 nothing.
                                            // Overall that is type 0 25%, type 1 10%, type 2 25%,
                                            // type 3 20% and no powerup 20%.
                                            int t = random.Next( 100 );

                                            if ( t >= 0 && t < 25 )
                                            {
                                                if ( currentLevelType == levelType.Scrolling )
                                                {
                                                    spawnable = false;
                                                }
                                                else
                                                {
                                                    new_powerup = new Powerup( 2 );
                                                }
                                            }
                                            if ( t >= 40 && t < 50 )
                                            {
                                                new_powerup = new Powerup( 1 );
                                            }
                                            if ( t >= 50 && t < 60 )
                                            {
                                                new_powerup = new Powerup( 0 );
                                            }
                                            if ( t >= 60 && t < 80 )
                                            {
                                                new_powerup = new Powerup( 3 );
                                            }
                                            // A t of 80 or more leaves no spawn. The timer is not
                                            // reset, so another roll can follow on the next call.
                                            if ( t >= 80 )
                                            {
                                                spawnable = false;
                                            }

                                            if ( spawnable == true )
                                            {
                                                // Start points are drawn at least 64 pixels in from
                                                // the safe area's origin, then clamped to a band
                                                // that keeps the sprite away from the edges.
                                                float startX = 64 + ( float )random.NextDouble() * ( safeBounds.Width - ( sprites[new_powerup.SpriteRef].texture.Width + 64 ) );
                                                float startY = 64 + ( float )random.NextDouble() * ( safeBounds.Height - ( sprites[new_powerup.SpriteRef].texture.Height + 64 ) );

                                                // The clamp limits are measured from the safe area's
                                                // edges, adding the sprite size, the safe area's own
                                                // offset and a 32-pixel margin. For example, with a
                                                // safe area at (64, 36) sized 1152 by 648 and a
                                                // 32-pixel sprite, X is held between 64 + 32 + 64 +
                                                // 32 = 192 and 1216 - 32 - 64 - 32 = 1088.
                                                startX = MathHelper.Clamp( startX,
                                                    safeBounds.Left + sprites[new_powerup.SpriteRef].texture.Width + safeBounds.X + 32,
                                                    safeBounds.Right - sprites[new_powerup.SpriteRef].texture.Width - safeBounds.X - 32 );
                                                // Y follows the same rule, using the top and bottom
                                                // edges and the sprite's height.
                                                startY = MathHelper.Clamp( startY,
                                                    safeBounds.Top + sprites[new_powerup.SpriteRef].texture.Height + safeBounds.Y + 32,
                                                    safeBounds.Bottom - sprites[new_powerup.SpriteRef].texture.Height - safeBounds.Y - 32 );

                                                new_powerup.Position = new Vector2( startX, startY );

                                                // Adding the powerup resets the timer, which starts
                                                // the 300-call wait again.
                                                powerups.Add( new_powerup );
                                                timeSinceLastPowerup = 0; // Reset timer, so we don't get a billion powerups back to back
                                            }
                                        }
                                    }
                                    else
                                    {
                                        timeSinceLastPowerup++;
                                    }
                                    break;
                                case levelType.Scrolling:
                                    // Plain scrolling levels take their powerups from levelData
                                    // once, as they do walls and enemies.
                                    if ( scrollingPowerupsLoaded == false )
                                    {
                                        powerups.Clear();
                                        for ( int i = ( levelData.Count - 1 ); i > -1; i-- )
                                        {
                                            for ( int j = 0; j < levelData[i].Length; j++ )
                                            {
                                                // Digits 0 to 4 map directly to powerup types 0 to
                                                // 4. Type 4 is created only here, never by the
                                                // random rolls.
                                                Vector2 pos = new Vector2( j * 32, -( i * 32 ) + currentYPosition );
                                                switch ( levelData[i].Substring( j, 1 ) )
                                                {
                                                    case "0":
                                                        Powerup shieldPowerup = new Powerup( 0 );
                                                        // Each powerup is set to half scale and moved 16
                                                        // pixels into its 32-pixel cell on both axes. With
                                                        // offset 0, a digit at row 0, column 2 sits at (80,
                                                        // 16).
                                                        shieldPowerup.Position = new Vector2( pos.X + 16, pos.Y + 16 );
                                                        shieldPowerup.Scale = 0.5f;
                                                        powerups.Add( shieldPowerup );
                                                        break;
                                                    case "1":
                                                        Powerup cashPowerup = new Powerup( 1 );
                                                        cashPowerup.Position = new Vector2( pos.X + 16, pos.Y + 16 );
                                                        cashPowerup.Scale = 0.5f;
                                                        powerups.Add( cashPowerup );
                                                        break;
                                                    case "2":
                                                        Powerup speedPowerup = new Powerup( 2 );
                                                        speedPowerup.Position = new Vector2( pos.X + 16, pos.Y + 16 );
                                                        speedPowerup.Scale = 0.5f;
                                                        powerups.Add( speedPowerup );
                                                        break;
                                                    case "3":
                                                        Powerup energyPowerup = new Powerup( 3 );
                                                        energyPowerup.Position = new Vector2( pos.X + 16, pos.Y + 16 );
                                                        energyPowerup.Scale = 0.5f;
                                                        powerups.Add( energyPowerup );
                                                        break;
                                                    case "4":
                                                        Powerup lifePowerup = new Powerup( 4 );
                                                        lifePowerup.Position = new Vector2( pos.X + 16, pos.Y + 16 );
                                                        lifePowerup.Scale = 0.5f;
                                                        powerups.Add( lifePowerup );
                                                        break;
                                                    default:
                                                        break;
                                                }
                                            }
                                        }
                                        scrollingPowerupsLoaded = true;
                                    }
                                    break;
                                /* Just spawn more powerups, but with no restrictions so much */
                                case levelType.ScrollingBossStage:
                                    /* Spawn a heal if the player needs one  */
                                    if ( powerups.Count < 5 && timeSinceLastPowerup > 300 )
                                    {
                                        // Boss stages roll 10% on each open frame, with no check
                                        // on the number of enemies left.
                                        if ( ( random.NextDouble() < 0.1f ) )
                                        {
                                            Powerup new_powerup = new Powerup( 0 );

                                            bool spawnable = true;

                                            // The ranges are 0-24 for type 0, 25-49 type 1, 50-74
                                            // type 2, 75-84 type 3 and 85-99 nothing. That gives
                                            // 25%, 25%, 25%, 10% and 15%.
                                            int t = random.Next( 100 );

                                            if ( t >= 0 && t < 25 )
                                            {
                                                new_powerup = new Powerup( 0 );
                                            }
                                            if ( t >= 25 && t < 50 )
                                            {
                                                new_powerup = new Powerup( 1 );
                                            }
                                            if ( t >= 50 && t < 75 )
                                            {
                                                if ( currentLevelType == levelType.Scrolling )
                                                {
                                                    spawnable = false;
                                                }
                                                else
                                                {
                                                    new_powerup = new Powerup( 2 );
                                                }
                                            }
                                            if ( t >= 75 && t < 85 )
                                            {
                                                new_powerup = new Powerup( 3 );
                                            }
                                            if ( t >= 85 )
                                            {
                                                spawnable = false;
                                            }

                                            if ( spawnable == true )
                                            {
                                                // There is no 64-pixel offset before the clamp here,
                                                // so a draw near the origin is pushed up to the same
                                                // lower limits.
                                                float startX = ( float )random.NextDouble() * ( safeBounds.Width - ( sprites[new_powerup.SpriteRef].texture.Width ) );
                                                float startY = ( float )random.NextDouble() * ( safeBounds.Height - ( sprites[new_powerup.SpriteRef].texture.Height ) );

                                                startX = MathHelper.Clamp( startX,
                                                    safeBounds.Left + sprites[new_powerup.SpriteRef].texture.Width + safeBounds.X + 32,
                                                    safeBounds.Right - sprites[new_powerup.SpriteRef].texture.Width - safeBounds.X - 32 );
                                                startY = MathHelper.Clamp( startY,
                                                    safeBounds.Top + sprites[new_powerup.SpriteRef].texture.Height + safeBounds.Y + 32,
                                                    safeBounds.Bottom - sprites[new_powerup.SpriteRef].texture.Height - safeBounds.Y - 32 );

                                                new_powerup.Position = new Vector2( startX, startY );

                                                powerups.Add( new_powerup );
                                                timeSinceLastPowerup = 0; // Reset timer, so we don't get a billion powerups back to back
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // As on stationary levels, the timer grows only while the
                                        // gate is closed.
                                        timeSinceLastPowerup++;
                                    }
                                    break;
                            }

                            // Update powerups
                            for ( int i = 0; i < powerups.Count; i++ )
                            {
                                // removePowerup is filled by the powerup's own Update through the
                                // ref argument. The switch below then decides whether that flag,
                                // or the powerup's age, removes it.
                                bool removePowerup = false;
                                if ( currentLevelType == levelType.Scrolling
                                    || currentLevelType == levelType.ScrollingBossStage )
                                {
                                    // Powerups on both scrolling types ride down with the terrain
                                    // unless a countdown is running.
                                    if ( Checkpoint_Counter <= 0 )
                                    {
                                        powerups[i].Position.Y += currentScrollSpeed;
                                    }
                                }
                                // Powerups get the full gameTime, while bullets are updated with
                                // no argument and enemies with elapsed seconds.
                                powerups[i].Update( gameTime, ref removePowerup );

                                switch ( currentLevelType )
                                {
                                    /* These need to despawn if the player doesn't get them, they do not have effects beyond this check and these requirement of doing nothing if ignored */
                                    case levelType.Stationary:
                                        // Stationary powerups also expire once Lifetime reaches
                                        // 540.
                                        if ( powerups[i].Lifetime >= 540 || removePowerup == true )
                                        {
                                            powerups.RemoveAt( i );
                                            i--;
                                        }
                                        break;
                                    /* Despawn these immediately, at any point they leave the play area, the player changes directions */
                                    case levelType.Scrolling:
                                        // Powerups on plain scrolling levels are removed only when
                                        // their Update asks for it; no age limit applies to them
                                        // here.
                                        if ( removePowerup == true )
                                        {
                                            powerups.RemoveAt( i );
                                            i--;
                                        }
                                        break;
                                    /* Despawn these immediately, at any point they leave the play area, the player changes directions */
                                    case levelType.ScrollingBossStage:
                                        if ( removePowerup == true )
                                        {
                                            powerups.RemoveAt( i );
                                            i--;
                                        }
                                        break;
                                    default: break;
                                }
                            }

                            /* Update all particle systems */
                            for ( int i = 0; i < particleSystems.Count; i++ )
                            {
                                // A particle system is removed once its particle list is empty,
                                // and i is stepped back so that no system is skipped.
                                particleSystems[i].Update();
                                if ( particleSystems[i].particles.Count <= 0 )
                                {
                                    particleSystems.RemoveAt( i );
                                    i--;
                                }
                            }

                            /* Update game clock */
                            gameClock.Update( gameTime );

                            // The checkpoint countdown runs on real time. Truncating it to an int
                            // picks the text: 4.x shows 3, 3.x shows 2, 2.x shows 1, 1.x shows
                            // Go!!!, and 0.x clears it. Starting from 5, each digit lasts one
                            // second, and the final second stays frozen with no text.
                            if ( Checkpoint_Counter > 0 )
                            {
                                Checkpoint_Counter -= elapsed;

                                // The clamp lets the counter land exactly on 0, which ends the
                                // countdown and releases the updates gated on it. A value above 5
                                // is cut back to 5.
                                Checkpoint_Counter = MathHelper.Clamp( Checkpoint_Counter, 0, 5 );
                                switch ( ( int )Checkpoint_Counter )
                                {
                                    case 1: Checkpoint_CountdownString = "Go!!!"; break;
                                    case 2: Checkpoint_CountdownString = "1"; break;
                                    case 3: Checkpoint_CountdownString = "2"; break;
                                    case 4: Checkpoint_CountdownString = "3"; break;
                                    // Values of 0.x, and exactly 5, fall to the default and clear
                                    // the text.
                                    default:
                                        Checkpoint_CountdownString = "";
                                        break;
                                }
                            }

                            // Checkpoints are tracked only on plain scrolling levels.
                            if ( currentLevelType == levelType.Scrolling )
                            {
                                // When a new target is needed, Checkpoints is scanned from its
                                // last entry downward, and the first value smaller than the
                                // current target's Y becomes the next target. If none is smaller,
                                // the target is parked at -100000, out of reach. For a list
                                // holding -1500, -1000, -500 and a target at 0, the scan picks
                                // -500, then -1000, then -1500, then parks.
                                if ( Checkpoint_NeedNextPosition == true )
                                {
                                    for ( int i = ( Checkpoints.Count - 1 ); i > -1; i-- )
                                    {
                                        if ( Checkpoints[i] < Checkpoint_animationPosition.Y )
                                        {
                                            Checkpoint_animationPosition = new Vector2( 0, Checkpoints[i] );
                                            break;
                                        }
                                        else if ( i == 0 )
                                        {
                                            // This is reached only when no entry matched, because
                                            // a match at i == 0 breaks out first.
                                            Checkpoint_animationPosition = new Vector2( 0, -100000 );
                                        }
                                    }

                                    // The request is cleared, so the scan runs once per checkpoint
                                    // reached.
                                    Checkpoint_NeedNextPosition = false;
                                }
                                else if ( MathHelper.Distance( ( players[0].Position.Y - currentYPosition ), Checkpoint_animationPosition.Y ) < 5 )
                                {
                                    // Subtracting currentYPosition from the player's Y puts it in
                                    // the same level coordinates as the parsed rows, and a
                                    // checkpoint counts as reached within 5 units. For example, a
                                    // player at Y 400 with currentYPosition 900 is at -500, which
                                    // reaches a checkpoint at -500. last_Checkpoint keeps the
                                    // position reached.
                                    last_Checkpoint = Checkpoint_animationPosition.Y;
                                    if ( sfxON == true )
                                    {
                                        Sounds.PlaySound( "GetContinue" );
                                    }
                                    // Requesting the next position makes the scan above run on the
                                    // following call.
                                    Checkpoint_NeedNextPosition = true;
                                }
                            }
                        }
                        break;
                    #endregion Play
                    #region MainMenu
                    // The menu screens from here on share one pattern: bloom preset 5, hidden
                    // bars, and a vertical starfield. The starfield is reloaded only on the frame
                    // the background state changes, such as the first frame after Play or a warp
                    // left it Normal or horizontal.
                    case GameState.MainMenu:
                        {
                            bloomSettingsIndex = 5;

                            playerHealthbar.mActive = false;
                            playerSpecialbar.mActive = false;

                            // Setting vScroll on every frame has no cost once the starfield is
                            // loaded, because only the comparison with lastBGstate triggers a
                            // texture load.
                            currentBGstate = bgState.vScroll;

                            /* Only re-load the bg when it is different */
                            if ( lastBGstate != currentBGstate )
                            {
                                backgroundScrollingTexture = Content.Load<Texture2D>( "StarField" );
                                backgroundScrollingTexture2 = Content.Load<Texture2D>( "StarFieldGreenV" );
                                backgroundScrollingTexture3 = Content.Load<Texture2D>( "StarFieldNeonBlueV" );

                                // Null layers, which Play leaves when a texture is missing, are
                                // recreated before loading.
                                if ( myBackgroundLayer1 == null )
                                {
                                    myBackgroundLayer1 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer2 == null )
                                {
                                    myBackgroundLayer2 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer3 == null )
                                {
                                    myBackgroundLayer3 = new ScrollingBackground();
                                }
                                // Unlike the warp, the layers are loaded without a direction
                                // switch, because the state here is always vScroll.
                                myBackgroundLayer1.Load( graphics.GraphicsDevice, backgroundScrollingTexture );
                                myBackgroundLayer2.Load( graphics.GraphicsDevice, backgroundScrollingTexture2 );
                                myBackgroundLayer3.Load( graphics.GraphicsDevice, backgroundScrollingTexture3 );

                                lastBGstate = currentBGstate;
                            }

                            /* Update the bg (even if transition */
                            myBackgroundLayer1.UpdateY( elapsed * 100 );
                            // Menu layers move at 100, 300 and 500 per second, much slower than
                            // the warp. At 60 frames per second that is about 1.7, 5 and 8.3 per
                            // frame.
                            myBackgroundLayer2.UpdateY( elapsed * 300 );
                            myBackgroundLayer3.UpdateY( elapsed * 500 );
                            break;
                        }
                    #endregion
                    #region HighScores
                    // The high-score screen, entered from the score save and load steps above,
                    // keeps the same moving starfield.
                    case GameState.HighScores:
                        {
                            bloomSettingsIndex = 5;

                            playerHealthbar.mActive = false;
                            playerSpecialbar.mActive = false;

                            currentBGstate = bgState.vScroll;

                            /* Only re-load the bg when it is different */
                            if ( lastBGstate != currentBGstate )
                            {
                                backgroundScrollingTexture = Content.Load<Texture2D>( "StarField" );
                                backgroundScrollingTexture2 = Content.Load<Texture2D>( "StarFieldGreenV" );
                                backgroundScrollingTexture3 = Content.Load<Texture2D>( "StarFieldNeonBlueV" );

                                if ( myBackgroundLayer1 == null )
                                {
                                    myBackgroundLayer1 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer2 == null )
                                {
                                    myBackgroundLayer2 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer3 == null )
                                {
                                    myBackgroundLayer3 = new ScrollingBackground();
                                }
                                myBackgroundLayer1.Load( graphics.GraphicsDevice, backgroundScrollingTexture );
                                myBackgroundLayer2.Load( graphics.GraphicsDevice, backgroundScrollingTexture2 );
                                myBackgroundLayer3.Load( graphics.GraphicsDevice, backgroundScrollingTexture3 );

                                lastBGstate = currentBGstate;
                            }

                            /* Update the bg (even if transition */
                            myBackgroundLayer1.UpdateY( elapsed * 100 );
                            myBackgroundLayer2.UpdateY( elapsed * 300 );
                            myBackgroundLayer3.UpdateY( elapsed * 500 );

                            break;
                        }
                    #endregion HighScores
                    #region AreYouSure
                    // A confirmation screen with the same background handling as the main menu.
                    // Both keep lastBGstate at vScroll, so switching between them triggers no
                    // reload.
                    case GameState.AreYouSure:
                        {
                            bloomSettingsIndex = 5;

                            playerHealthbar.mActive = false;
                            playerSpecialbar.mActive = false;

                            currentBGstate = bgState.vScroll;

                            /* Only re-load the bg when it is different */
                            if ( lastBGstate != currentBGstate )
                            {
                                backgroundScrollingTexture = Content.Load<Texture2D>( "StarField" );
                                backgroundScrollingTexture2 = Content.Load<Texture2D>( "StarFieldGreenV" );
                                backgroundScrollingTexture3 = Content.Load<Texture2D>( "StarFieldNeonBlueV" );

                                if ( myBackgroundLayer1 == null )
                                {
                                    myBackgroundLayer1 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer2 == null )
                                {
                                    myBackgroundLayer2 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer3 == null )
                                {
                                    myBackgroundLayer3 = new ScrollingBackground();
                                }
                                myBackgroundLayer1.Load( graphics.GraphicsDevice, backgroundScrollingTexture );
                                myBackgroundLayer2.Load( graphics.GraphicsDevice, backgroundScrollingTexture2 );
                                myBackgroundLayer3.Load( graphics.GraphicsDevice, backgroundScrollingTexture3 );

                                lastBGstate = currentBGstate;
                            }

                            /* Update the bg (even if transition */
                            myBackgroundLayer1.UpdateY( elapsed * 100 );
                            myBackgroundLayer2.UpdateY( elapsed * 300 );
                            myBackgroundLayer3.UpdateY( elapsed * 500 );
                            break;
                        }
                    #endregion
                    #region ConfirmPurchase
                    // Purchase confirmation keeps the menu starfield. The purchase itself is
                    // detected near the top of Update through Guide.IsTrialMode, not in this case.
                    case GameState.ConfirmPurchase:
                        {
                            bloomSettingsIndex = 5;

                            playerHealthbar.mActive = false;
                            playerSpecialbar.mActive = false;

                            currentBGstate = bgState.vScroll;

                            /* Only re-load the bg when it is different */
                            if ( lastBGstate != currentBGstate )
                            {
                                backgroundScrollingTexture = Content.Load<Texture2D>( "StarField" );
                                backgroundScrollingTexture2 = Content.Load<Texture2D>( "StarFieldGreenV" );
                                backgroundScrollingTexture3 = Content.Load<Texture2D>( "StarFieldNeonBlueV" );

                                if ( myBackgroundLayer1 == null )
                                {
                                    myBackgroundLayer1 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer2 == null )
                                {
                                    myBackgroundLayer2 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer3 == null )
                                {
                                    myBackgroundLayer3 = new ScrollingBackground();
                                }
                                myBackgroundLayer1.Load( graphics.GraphicsDevice, backgroundScrollingTexture );
                                myBackgroundLayer2.Load( graphics.GraphicsDevice, backgroundScrollingTexture2 );
                                myBackgroundLayer3.Load( graphics.GraphicsDevice, backgroundScrollingTexture3 );

                                lastBGstate = currentBGstate;
                            }

                            /* Update the bg (even if transition */
                            myBackgroundLayer1.UpdateY( elapsed * 100 );
                            myBackgroundLayer2.UpdateY( elapsed * 300 );
                            myBackgroundLayer3.UpdateY( elapsed * 500 );

                            break;
                        }
                    #endregion ConfirmPurchase
                    #region HowToPlay
                    // The how-to-play screen, with the standard menu background.
                    case GameState.HowToPlay:
                        {
                            bloomSettingsIndex = 5;

                            playerHealthbar.mActive = false;
                            playerSpecialbar.mActive = false;

                            currentBGstate = bgState.vScroll;

                            /* Only re-load the bg when it is different */
                            if ( lastBGstate != currentBGstate )
                            {
                                backgroundScrollingTexture = Content.Load<Texture2D>( "StarField" );
                                backgroundScrollingTexture2 = Content.Load<Texture2D>( "StarFieldGreenV" );
                                backgroundScrollingTexture3 = Content.Load<Texture2D>( "StarFieldNeonBlueV" );

                                if ( myBackgroundLayer1 == null )
                                {
                                    myBackgroundLayer1 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer2 == null )
                                {
                                    myBackgroundLayer2 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer3 == null )
                                {
                                    myBackgroundLayer3 = new ScrollingBackground();
                                }
                                myBackgroundLayer1.Load( graphics.GraphicsDevice, backgroundScrollingTexture );
                                myBackgroundLayer2.Load( graphics.GraphicsDevice, backgroundScrollingTexture2 );
                                myBackgroundLayer3.Load( graphics.GraphicsDevice, backgroundScrollingTexture3 );

                                lastBGstate = currentBGstate;
                            }

                            /* Update the bg (even if transition */
                            myBackgroundLayer1.UpdateY( elapsed * 100 );
                            myBackgroundLayer2.UpdateY( elapsed * 300 );
                            myBackgroundLayer3.UpdateY( elapsed * 500 );

                            break;
                        }
                    #endregion HowToPlay
                    #region OutOfLives
                    // The game-over screen, which the continues check near the top of Update can
                    // switch to from LoseStage.
                    case GameState.LoseGame:
                        {
                            bloomSettingsIndex = 5;

                            playerHealthbar.mActive = false;
                            playerSpecialbar.mActive = false;

                            currentBGstate = bgState.vScroll;

                            /* Only re-load the bg when it is different */
                            if ( lastBGstate != currentBGstate )
                            {
                                backgroundScrollingTexture = Content.Load<Texture2D>( "StarField" );
                                backgroundScrollingTexture2 = Content.Load<Texture2D>( "StarFieldGreenV" );
                                backgroundScrollingTexture3 = Content.Load<Texture2D>( "StarFieldNeonBlueV" );

                                if ( myBackgroundLayer1 == null )
                                {
                                    myBackgroundLayer1 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer2 == null )
                                {
                                    myBackgroundLayer2 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer3 == null )
                                {
                                    myBackgroundLayer3 = new ScrollingBackground();
                                }
                                myBackgroundLayer1.Load( graphics.GraphicsDevice, backgroundScrollingTexture );
                                myBackgroundLayer2.Load( graphics.GraphicsDevice, backgroundScrollingTexture2 );
                                myBackgroundLayer3.Load( graphics.GraphicsDevice, backgroundScrollingTexture3 );

                                lastBGstate = currentBGstate;
                            }

                            /* Update the bg (even if transition */
                            myBackgroundLayer1.UpdateY( elapsed * 100 );
                            myBackgroundLayer2.UpdateY( elapsed * 300 );
                            myBackgroundLayer3.UpdateY( elapsed * 500 );

                            break;
                        }
                    #endregion OutOfLives
                    #region LoseStage
                    // The stage-lost screen. While it shows, the first player's Continues decide
                    // whether the check near the top of Update moves on to LoseGame.
                    case GameState.LoseStage:
                        {
                            bloomSettingsIndex = 5;

                            playerHealthbar.mActive = false;
                            playerSpecialbar.mActive = false;

                            currentBGstate = bgState.vScroll;

                            /* Only re-load the bg when it is different */
                            if ( lastBGstate != currentBGstate )
                            {
                                backgroundScrollingTexture = Content.Load<Texture2D>( "StarField" );
                                backgroundScrollingTexture2 = Content.Load<Texture2D>( "StarFieldGreenV" );
                                backgroundScrollingTexture3 = Content.Load<Texture2D>( "StarFieldNeonBlueV" );

                                if ( myBackgroundLayer1 == null )
                                {
                                    myBackgroundLayer1 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer2 == null )
                                {
                                    myBackgroundLayer2 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer3 == null )
                                {
                                    myBackgroundLayer3 = new ScrollingBackground();
                                }
                                myBackgroundLayer1.Load( graphics.GraphicsDevice, backgroundScrollingTexture );
                                myBackgroundLayer2.Load( graphics.GraphicsDevice, backgroundScrollingTexture2 );
                                myBackgroundLayer3.Load( graphics.GraphicsDevice, backgroundScrollingTexture3 );

                                lastBGstate = currentBGstate;
                            }

                            /* Update the bg (even if transition */
                            myBackgroundLayer1.UpdateY( elapsed * 100 );
                            myBackgroundLayer2.UpdateY( elapsed * 300 );
                            myBackgroundLayer3.UpdateY( elapsed * 500 );
                            break;
                        }
                    #endregion LoseStage
                    #region OptionsScreen
                    // The options screen, with the standard menu background.
                    case GameState.OptionsScreen:
                        {
                            bloomSettingsIndex = 5;

                            playerHealthbar.mActive = false;
                            playerSpecialbar.mActive = false;

                            currentBGstate = bgState.vScroll;

                            /* Only re-load the bg when it is different */
                            if ( lastBGstate != currentBGstate )
                            {
                                backgroundScrollingTexture = Content.Load<Texture2D>( "StarField" );
                                backgroundScrollingTexture2 = Content.Load<Texture2D>( "StarFieldGreenV" );
                                backgroundScrollingTexture3 = Content.Load<Texture2D>( "StarFieldNeonBlueV" );

                                if ( myBackgroundLayer1 == null )
                                {
                                    myBackgroundLayer1 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer2 == null )
                                {
                                    myBackgroundLayer2 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer3 == null )
                                {
                                    myBackgroundLayer3 = new ScrollingBackground();
                                }
                                myBackgroundLayer1.Load( graphics.GraphicsDevice, backgroundScrollingTexture );
                                myBackgroundLayer2.Load( graphics.GraphicsDevice, backgroundScrollingTexture2 );
                                myBackgroundLayer3.Load( graphics.GraphicsDevice, backgroundScrollingTexture3 );

                                lastBGstate = currentBGstate;
                            }

                            /* Update the bg (even if transition */
                            myBackgroundLayer1.UpdateY( elapsed * 100 );
                            myBackgroundLayer2.UpdateY( elapsed * 300 );
                            myBackgroundLayer3.UpdateY( elapsed * 500 );
                            break;
                        }
                    #endregion OptionsScreen
                    #region PausePlay
                    // Pausing from Play changes the background state from Normal to vScroll, so
                    // the starfield textures are loaded on the first paused frame. After resuming,
                    // the Play texture sync puts the level's textures back.
                    case GameState.Paused:
                        {
                            bloomSettingsIndex = 5;

                            playerHealthbar.mActive = false;
                            playerSpecialbar.mActive = false;

                            currentBGstate = bgState.vScroll;

                            /* Only re-load the bg when it is different */
                            if ( lastBGstate != currentBGstate )
                            {
                                backgroundScrollingTexture = Content.Load<Texture2D>( "StarField" );
                                backgroundScrollingTexture2 = Content.Load<Texture2D>( "StarFieldGreenV" );
                                backgroundScrollingTexture3 = Content.Load<Texture2D>( "StarFieldNeonBlueV" );

                                if ( myBackgroundLayer1 == null )
                                {
                                    myBackgroundLayer1 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer2 == null )
                                {
                                    myBackgroundLayer2 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer3 == null )
                                {
                                    myBackgroundLayer3 = new ScrollingBackground();
                                }
                                myBackgroundLayer1.Load( graphics.GraphicsDevice, backgroundScrollingTexture );
                                myBackgroundLayer2.Load( graphics.GraphicsDevice, backgroundScrollingTexture2 );
                                myBackgroundLayer3.Load( graphics.GraphicsDevice, backgroundScrollingTexture3 );

                                lastBGstate = currentBGstate;
                            }

                            /* Update the bg (even if transition */
                            myBackgroundLayer1.UpdateY( elapsed * 100 );
                            myBackgroundLayer2.UpdateY( elapsed * 300 );
                            myBackgroundLayer3.UpdateY( elapsed * 500 );
                            break;
                        }
                    #endregion PausePlay
                    #region Story Mode Prelude
                    // The story prelude screen. curStory is released near the top of Update once
                    // Play begins.
                    case GameState.StoryMode:
                        {
                            bloomSettingsIndex = 5;

                            playerHealthbar.mActive = false;
                            playerSpecialbar.mActive = false;

                            currentBGstate = bgState.vScroll;

                            /* Only re-load the bg when it is different */
                            if ( lastBGstate != currentBGstate )
                            {
                                backgroundScrollingTexture = Content.Load<Texture2D>( "StarField" );
                                backgroundScrollingTexture2 = Content.Load<Texture2D>( "StarFieldGreenV" );
                                backgroundScrollingTexture3 = Content.Load<Texture2D>( "StarFieldNeonBlueV" );

                                if ( myBackgroundLayer1 == null )
                                {
                                    myBackgroundLayer1 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer2 == null )
                                {
                                    myBackgroundLayer2 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer3 == null )
                                {
                                    myBackgroundLayer3 = new ScrollingBackground();
                                }
                                myBackgroundLayer1.Load( graphics.GraphicsDevice, backgroundScrollingTexture );
                                myBackgroundLayer2.Load( graphics.GraphicsDevice, backgroundScrollingTexture2 );
                                myBackgroundLayer3.Load( graphics.GraphicsDevice, backgroundScrollingTexture3 );

                                lastBGstate = currentBGstate;
                            }

                            /* Update the bg (even if transition */
                            myBackgroundLayer1.UpdateY( elapsed * 100 );
                            myBackgroundLayer2.UpdateY( elapsed * 300 );
                            myBackgroundLayer3.UpdateY( elapsed * 500 );
                            break;
                        }
                    #endregion Story Mode Prelude
                    #region WinGame
                    // The final win screen, with the standard menu background and no other
                    // per-frame work.
                    case GameState.WinGame:
                        {
                            bloomSettingsIndex = 5;

                            playerHealthbar.mActive = false;
                            playerSpecialbar.mActive = false;

                            currentBGstate = bgState.vScroll;

                            /* Only re-load the bg when it is different */
                            if ( lastBGstate != currentBGstate )
                            {
                                backgroundScrollingTexture = Content.Load<Texture2D>( "StarField" );
                                backgroundScrollingTexture2 = Content.Load<Texture2D>( "StarFieldGreenV" );
                                backgroundScrollingTexture3 = Content.Load<Texture2D>( "StarFieldNeonBlueV" );

                                if ( myBackgroundLayer1 == null )
                                {
                                    myBackgroundLayer1 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer2 == null )
                                {
                                    myBackgroundLayer2 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer3 == null )
                                {
                                    myBackgroundLayer3 = new ScrollingBackground();
                                }
                                myBackgroundLayer1.Load( graphics.GraphicsDevice, backgroundScrollingTexture );
                                myBackgroundLayer2.Load( graphics.GraphicsDevice, backgroundScrollingTexture2 );
                                myBackgroundLayer3.Load( graphics.GraphicsDevice, backgroundScrollingTexture3 );

                                lastBGstate = currentBGstate;
                            }

                            /* Update the bg (even if transition */
                            myBackgroundLayer1.UpdateY( elapsed * 100 );
                            myBackgroundLayer2.UpdateY( elapsed * 300 );
                            myBackgroundLayer3.UpdateY( elapsed * 500 );
                            break;
                        }
                    #endregion WinGame
                    #region WinStage
                    // The stage-cleared screen. Coming from Play, it triggers the starfield reload
                    // like the other menu states.
                    case GameState.WinStage:
                        {
                            bloomSettingsIndex = 5;

                            playerHealthbar.mActive = false;
                            playerSpecialbar.mActive = false;

                            currentBGstate = bgState.vScroll;

                            /* Only re-load the bg when it is different */
                            if ( lastBGstate != currentBGstate )
                            {
                                backgroundScrollingTexture = Content.Load<Texture2D>( "StarField" );
                                backgroundScrollingTexture2 = Content.Load<Texture2D>( "StarFieldGreenV" );
                                backgroundScrollingTexture3 = Content.Load<Texture2D>( "StarFieldNeonBlueV" );

                                if ( myBackgroundLayer1 == null )
                                {
                                    myBackgroundLayer1 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer2 == null )
                                {
                                    myBackgroundLayer2 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer3 == null )
                                {
                                    myBackgroundLayer3 = new ScrollingBackground();
                                }
                                myBackgroundLayer1.Load( graphics.GraphicsDevice, backgroundScrollingTexture );
                                myBackgroundLayer2.Load( graphics.GraphicsDevice, backgroundScrollingTexture2 );
                                myBackgroundLayer3.Load( graphics.GraphicsDevice, backgroundScrollingTexture3 );

                                lastBGstate = currentBGstate;
                            }

                            /* Update the bg (even if transition */
                            myBackgroundLayer1.UpdateY( elapsed * 100 );
                            myBackgroundLayer2.UpdateY( elapsed * 300 );
                            myBackgroundLayer3.UpdateY( elapsed * 500 );
                            break;
                        }
                    #endregion WinStage
                    #region GetControllingPlayer
                    // The GetControllingPlayer screen, with the standard menu background.
                    case GameState.GetControllingPlayer:
                        {
                            bloomSettingsIndex = 5;

                            playerHealthbar.mActive = false;
                            playerSpecialbar.mActive = false;

                            currentBGstate = bgState.vScroll;

                            /* Only re-load the bg when it is different */
                            if ( lastBGstate != currentBGstate )
                            {
                                backgroundScrollingTexture = Content.Load<Texture2D>( "StarField" );
                                backgroundScrollingTexture2 = Content.Load<Texture2D>( "StarFieldGreenV" );
                                backgroundScrollingTexture3 = Content.Load<Texture2D>( "StarFieldNeonBlueV" );

                                if ( myBackgroundLayer1 == null )
                                {
                                    myBackgroundLayer1 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer2 == null )
                                {
                                    myBackgroundLayer2 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer3 == null )
                                {
                                    myBackgroundLayer3 = new ScrollingBackground();
                                }
                                myBackgroundLayer1.Load( graphics.GraphicsDevice, backgroundScrollingTexture );
                                myBackgroundLayer2.Load( graphics.GraphicsDevice, backgroundScrollingTexture2 );
                                myBackgroundLayer3.Load( graphics.GraphicsDevice, backgroundScrollingTexture3 );

                                lastBGstate = currentBGstate;
                            }

                            /* Update the bg (even if transition */
                            myBackgroundLayer1.UpdateY( elapsed * 100 );
                            myBackgroundLayer2.UpdateY( elapsed * 300 );
                            myBackgroundLayer3.UpdateY( elapsed * 500 );

                            break;
                        }
                        #endregion GetControllingPlayer
                    #region Credits
                    // The credits screen runs the standard menu background plus the credits roll
                    // below.
                    case GameState.Credits:
                        {
                            bloomSettingsIndex = 5;

                            playerHealthbar.mActive = false;
                            playerSpecialbar.mActive = false;

                            currentBGstate = bgState.vScroll;

                            /* Only re-load the bg when it is different */
                            if ( lastBGstate != currentBGstate )
                            {
                                backgroundScrollingTexture = Content.Load<Texture2D>( "StarField" );
                                backgroundScrollingTexture2 = Content.Load<Texture2D>( "StarFieldGreenV" );
                                backgroundScrollingTexture3 = Content.Load<Texture2D>( "StarFieldNeonBlueV" );

                                if ( myBackgroundLayer1 == null )
                                {
                                    myBackgroundLayer1 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer2 == null )
                                {
                                    myBackgroundLayer2 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer3 == null )
                                {
                                    myBackgroundLayer3 = new ScrollingBackground();
                                }
                                myBackgroundLayer1.Load( graphics.GraphicsDevice, backgroundScrollingTexture );
                                myBackgroundLayer2.Load( graphics.GraphicsDevice, backgroundScrollingTexture2 );
                                myBackgroundLayer3.Load( graphics.GraphicsDevice, backgroundScrollingTexture3 );

                                lastBGstate = currentBGstate;
                            }

                            /* Update the bg (even if transition */
                            myBackgroundLayer1.UpdateY( elapsed * 100 );
                            myBackgroundLayer2.UpdateY( elapsed * 300 );
                            myBackgroundLayer3.UpdateY( elapsed * 500 );


                            // The credits scroll at 75 per second until offsetY reaches the height
                            // of all credit lines. For example, 40 lines at a line spacing of 30
                            // give 1200, which takes 16 seconds.
                            if ( offsetY < _credits.Count * ScoreFont.LineSpacing )
                            {
                                offsetY += 75 * elapsed;
                            }
                            else
                            {
                                // offsetY is pinned to the limit, and the game returns to the main
                                // menu with the first entry selected.
                                offsetY = _credits.Count * ScoreFont.LineSpacing;
                                menuTexture = null;
                                CurrentGameState = GameState.MainMenu;
                                mainMenuCurrentSelection = 0;

                                // Both music flags are cleared before the menu song is prepared,
                                // so they stay false when music is off.
                                MusicReady = false;
                                MusicPlaying = false;
                                if ( musicON == true )
                                {
                                    BackgroundMusic = Content.Load<Song>( "Music\\MenuSong" );
                                    // The menu song is started and paused at once, leaving it
                                    // loaded. The music block below resumes a paused song on a
                                    // later call while musicON stays set.
                                    MediaPlayer.Play( BackgroundMusic );
                                    MediaPlayer.Pause();
                                    MusicReady = true;
                                }
                            }

                            break;
                        }
                    #endregion Credits
                    #region Confirming A Score Reset
                    // The score-reset confirmation screen, with the standard menu background.
                    case GameState.ConfirmScoreReset:
                        {
                            bloomSettingsIndex = 5;

                            playerHealthbar.mActive = false;
                            playerSpecialbar.mActive = false;

                            currentBGstate = bgState.vScroll;

                            /* Only re-load the bg when it is different */
                            if ( lastBGstate != currentBGstate )
                            {
                                backgroundScrollingTexture = Content.Load<Texture2D>( "StarField" );
                                backgroundScrollingTexture2 = Content.Load<Texture2D>( "StarFieldGreenV" );
                                backgroundScrollingTexture3 = Content.Load<Texture2D>( "StarFieldNeonBlueV" );

                                if ( myBackgroundLayer1 == null )
                                {
                                    myBackgroundLayer1 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer2 == null )
                                {
                                    myBackgroundLayer2 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer3 == null )
                                {
                                    myBackgroundLayer3 = new ScrollingBackground();
                                }
                                myBackgroundLayer1.Load( graphics.GraphicsDevice, backgroundScrollingTexture );
                                myBackgroundLayer2.Load( graphics.GraphicsDevice, backgroundScrollingTexture2 );
                                myBackgroundLayer3.Load( graphics.GraphicsDevice, backgroundScrollingTexture3 );

                                lastBGstate = currentBGstate;
                            }

                            /* Update the bg (even if transition */
                            myBackgroundLayer1.UpdateY( elapsed * 100 );
                            myBackgroundLayer2.UpdateY( elapsed * 300 );
                            myBackgroundLayer3.UpdateY( elapsed * 500 );

                            break;
                        }
                    #endregion Confirming A Score Reset
                    #region StageSelect
                    // The stage select screen, with the standard menu background.
                    case GameState.StageSelectScreen:
                        {
                            bloomSettingsIndex = 5;

                            playerHealthbar.mActive = false;
                            playerSpecialbar.mActive = false;

                            currentBGstate = bgState.vScroll;

                            /* Only re-load the bg when it is different */
                            if ( lastBGstate != currentBGstate )
                            {
                                backgroundScrollingTexture = Content.Load<Texture2D>( "StarField" );
                                backgroundScrollingTexture2 = Content.Load<Texture2D>( "StarFieldGreenV" );
                                backgroundScrollingTexture3 = Content.Load<Texture2D>( "StarFieldNeonBlueV" );

                                if ( myBackgroundLayer1 == null )
                                {
                                    myBackgroundLayer1 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer2 == null )
                                {
                                    myBackgroundLayer2 = new ScrollingBackground();
                                }
                                if ( myBackgroundLayer3 == null )
                                {
                                    myBackgroundLayer3 = new ScrollingBackground();
                                }
                                myBackgroundLayer1.Load( graphics.GraphicsDevice, backgroundScrollingTexture );
                                myBackgroundLayer2.Load( graphics.GraphicsDevice, backgroundScrollingTexture2 );
                                myBackgroundLayer3.Load( graphics.GraphicsDevice, backgroundScrollingTexture3 );

                                lastBGstate = currentBGstate;
                            }

                            /* Update the bg (even if transition */
                            myBackgroundLayer1.UpdateY( elapsed * 100 );
                            myBackgroundLayer2.UpdateY( elapsed * 300 );
                            myBackgroundLayer3.UpdateY( elapsed * 500 );

                            break;
                        }
                        #endregion StageSelect
                }
            #endregion "press A to start"-like AND "press any key to continue"
            /* Must have the global stuff outside the States, or else nothing happens
               while in those states. */
            #region Music
            if ( musicON == true && BackgroundMusic != null )
            {
                // Music is handled outside the switch, so it runs in every state, including frames
                // where the switch is skipped. GameHasControl is compared with its value from the
                // previous call, to catch the moment the game regains control of the media player.
                currentGameControlsMusic = MediaPlayer.GameHasControl;
                if ( currentGameControlsMusic == true && previousGameControlsMusic == false )
                {
                    bool didStart = false;

                    /* Allow background or startup music to keep going */
                    if ( MediaPlayer.State == MediaState.Paused )
                    {
                        // A paused song simply resumes.
                        MediaPlayer.Resume();
                    }

                    if ( MediaPlayer.State == MediaState.Stopped )
                    {
                        // A stopped song is started again from BackgroundMusic.
                        MediaPlayer.Play( BackgroundMusic );
                        didStart = true;
                    }
                    if ( didStart == true )
                    {
                        // After a fresh start, the thread sleeps for half a second, holding up
                        // this Update, and then pauses the song. The else branch resumes it on a
                        // later call.
                        Thread.Sleep( 500 );
                        MediaPlayer.Pause();
                    }
                }
                else if ( MediaPlayer.State == MediaState.Paused )
                {
                    // On every other call a paused song is resumed. A pause made elsewhere
                    // therefore lasts only until the next Update, as long as musicON is set and
                    // BackgroundMusic exists.
                    MediaPlayer.Resume();
                }

                // The previous value is updated only while music is on. When music is turned back
                // on, the comparison uses the value saved before it was turned off.
                previousGameControlsMusic = currentGameControlsMusic;
            }
            #endregion
            // This updates the registered GameComponents, such as the high-score and text
            // components added above. It is skipped only on the frame a progression save
            // completes.
            base.Update( gameTime );
        }

    }
}
