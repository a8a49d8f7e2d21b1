/*
 * Renders one frame by clearing to black and then branching on CurrentGameState. The splash state
 * plays a video, shows its frames and returns early. The Play state stacks level backgrounds,
 * entities, particle systems and a HUD through several sprite-batch passes, and each menu or
 * result state draws the background layers, a full-screen image and its text. Menu images are
 * loaded lazily into the shared menuTexture field, and several passes write animation indices,
 * animation offsets and shield sheets back onto game objects. After the state pass come the
 * loading, tutorial and locked-stage overlays, a disconnect message that replaces all state
 * drawing, and a Paused caption when the window is inactive.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.Threading;
#endregion

namespace RocketXNA
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class RocketXNA : Microsoft.Xna.Framework.Game
    {
        /////////////////////////////////
        //GAME FUNCTIONS
        /////////////////////////////////
        protected override void Draw(GameTime gameTime)
        {
            // wavePhase is sin(6t) + 1 with t in seconds, so it swings between 0 and 2 about once
            // every 1.05 seconds (2π / 6). At t = 0 it is 1. It drives only the wobble of the
            // checkpoint countdown text further down.
            float wavePhase = (float)(Math.Sin(gameTime.TotalGameTime.TotalSeconds * 6f) + 1);

            // These are the ratios of the safe area to the 1280x720 layout that the hard-coded
            // coordinates assume, so a 1152x648 safe area gives 0.9 for both. Only the credits and
            // stage-select screens use them; the play and menu passes use fixed or
            // safeBounds-based positions.
            float scaleX = safeBounds.Width / 1280f;
            float scaleY = safeBounds.Height / 720f;

            //Get graphics device
            GraphicsDevice device = graphics.GraphicsDevice;

            // Clear the backbuffer
            device.Clear(Color.Black);
            
            // While a controller disconnect is flagged, no state drawing runs at all. The else
            // branch at the bottom draws only the reconnect message over the black clear.
            if (!disconnectDetected)
            {
                //Check if splash screen needs to be played and play
                if (CurrentGameState == GameState.SplashScreen)
                {
                    //Initialize start time and mark as started
                    if (!videoStarted)
                    {
                        //Add sleep to let computer recover from loading textures
                        Thread.Sleep(25);

                        // On the first splash frame the code pauses for 25 ms, starts the video at
                        // one tenth volume and sets videoStarted so Play is not called again. On
                        // later frames, once the player reports Stopped, Stop is called each frame
                        // while it stays stopped. This method never changes CurrentGameState.
                        videoPlayer.Volume = 0.1f;
                        videoPlayer.Play(myVideoFile);
                        
                        videoStarted = true;
                    }
                    else if (videoPlayer.State == Microsoft.Xna.Framework.Media.MediaState.Stopped)
                    {
                        //End video
                        videoPlayer.Stop();
                    }

                    // Clear the backbuffer
                    graphics.GraphicsDevice.Clear(Color.Black);

                    // Draw loop
                    spriteBatch.Begin();

                    //Check if video is present and draw
                    if (videoPlayer.State == Microsoft.Xna.Framework.Media.MediaState.Playing)
                    {
                        // The video frame is drawn only while the player reports Playing. It is
                        // placed at the top-left corner at the video's own width and height, not
                        // scaled to the safe area.
                        spriteBatch.Draw(videoPlayer.GetTexture(), new Rectangle(0, 0, myVideoFile.Width, myVideoFile.Height), Color.White);
                    }

                    spriteBatch.End();

                    // Returning here skips the loading, tutorial and locked-stage overlays and the
                    // inactive-window caption, so none of them can appear over the splash video.
                    // base.Draw is called here because the call at the end of the method is
                    // bypassed.
                    base.Draw(gameTime);
                    return;
                }
                else
                {

                    // Every non-splash state is drawn from this switch. Most cases load their
                    // full-screen image into the single shared menuTexture field only when it is
                    // null. A state's own image therefore appears only if menuTexture is null on
                    // entering it; otherwise whatever texture the field already holds is drawn.
                    switch (CurrentGameState)
                    {
                        case GameState.Play:
                            {
                                #region DRAW PLAYING
                                // While isLoading is set, nothing of the level is drawn. The frame
                                // shows only the black clear plus the Loading text added after the
                                // switch.
                                if (!isLoading)
                                {
                                    // fadeColor is reused as the tint for each player, segment and
                                    // enemy below, and it is reassigned before each use.
                                    Color fadeColor;

                                    //Draw Background
                                    switch (currentLevelType)
                                    {
                                        // Stationary levels draw in Immediate mode with alpha
                                        // blending, so sprites reach the screen in call order: the
                                        // static background first, then the far-plane backdrop,
                                        // then the animated extra on top.
                                        case levelType.Stationary:
                                            {
                                                //Background assets will be drawn from back to front
                                                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

                                                fadeColor = Color.White;

                                                // The static background and the far-plane backdrop
                                                // appear only in the Normal background state. The
                                                // animated extra below is drawn in every state, over
                                                // whatever this batch has drawn so far.
                                                if (currentBGstate == bgState.Normal)
                                                {
                                                    //Draw background static image
                                                    spriteBatch.Draw(backgroundTexture, new Rectangle(0, 0, 1280, 720), new Rectangle(0, 0, 1280, 720), Color.White);

                                                    #region DRAW_BACKGROUND_EXTRAS

                                                    //This farPlaneIndex will determine what back-drop will be drawn in the back of each level

                                                    int farPlaneIndex = 0;

                                                    //Determine index
                                                    switch (CurrentLevel + 1)
                                                    {
                                                        //Redox (3)
                                                        case (int)levels.Level9:
                                                            // CurrentLevel + 1 is compared with members of the
                                                            // levels enum. Level9, Level10 and Level11 select
                                                            // backdrop 1, and Level14 and Level15 select
                                                            // backdrop 2. Every other level keeps 0, which
                                                            // matches no case and draws no backdrop.
                                                            farPlaneIndex = 1;
                                                            break;
                                                        //Uranus (4)
                                                        case (int)levels.Level10:
                                                            farPlaneIndex = 1;
                                                            break;
                                                        //Saturn
                                                        case (int)levels.Level11:
                                                            farPlaneIndex = 1;
                                                            break;
                                                        //Kapitol (6)
                                                        case (int)levels.Level14:
                                                            farPlaneIndex = 2;
                                                            break;
                                                        //Zeet (7)
                                                        case (int)levels.Level15:
                                                            farPlaneIndex = 2;
                                                            break;
                                                    }

                                                    //Draw background in back
                                                    switch (farPlaneIndex)
                                                    {
                                                        // Backdrop 1 is rotated and scaled about its own
                                                        // centre (half its width, half its height). That
                                                        // centre is placed at x 550, 400 pixels below the
                                                        // safe area's bottom edge, so only the part of the
                                                        // scaled image that reaches above that point can
                                                        // show.
                                                        case 1:
                                                            if (backgroundExtra1 != null)
                                                            {
                                                                spriteBatch.Draw(backgroundExtra1, new Vector2(550f, safeBounds.Bottom + 400f), new Rectangle(0, 0, backgroundExtra1.Width, backgroundExtra1.Height), Color.White, backgroundExtra1_Rotation, new Vector2(backgroundExtra1.Width / 2, backgroundExtra1.Height / 2), backgroundExtra1_Scale, SpriteEffects.None, 0f);
                                                            }
                                                            break;
                                                        // Backdrop 2 uses the same texture, rotation and
                                                        // scale as backdrop 1, but centres it at the fixed
                                                        // point (1216, 256), near the top-right of the
                                                        // 1280x720 layout. Both cases draw nothing when
                                                        // backgroundExtra1 is null.
                                                        case 2:
                                                            if (backgroundExtra1 != null)
                                                            {
                                                                spriteBatch.Draw(backgroundExtra1, new Vector2(1216f, 256f), new Rectangle(0, 0, backgroundExtra1.Width, backgroundExtra1.Height), Color.White, backgroundExtra1_Rotation, new Vector2(backgroundExtra1.Width / 2, backgroundExtra1.Height / 2), backgroundExtra1_Scale, SpriteEffects.None, 0f);
                                                            }
                                                            break;
                                                    }

                                                    #endregion
                                                }

                                                //Draw animated extras

                                                #region DRAW_ANIMATED_EXTRAS

                                                if (backgroundExtraAnim1 != null)
                                                {
                                                    //Set current index and run animation
                                                    backgroundExtra1_animationIndex = backgroundExtraAnim1.GetIndex(backgroundExtra1_animationName);

                                                    // The frame is GetIndex's result for the named
                                                    // animation plus the elapsed whole frames, wrapped
                                                    // by the frame count. At 2.5 s with 10 fps and 4
                                                    // frames, (int)25 % 4 = 1, so the index is one past
                                                    // the base. The index is rebuilt from total game
                                                    // time each frame rather than accumulated. The frame
                                                    // count must not be zero, because integer remainder
                                                    // by zero throws.
                                                    backgroundExtra1_animationIndex += (int)((float)gameTime.TotalGameTime.TotalSeconds * backgroundExtra1_animationFramesPerSecond) % backgroundExtra1_animationFrameCount;

                                                    // The animated extra is stretched across the full
                                                    // 1280x720 layout, not the safe area.
                                                    spriteBatch.Draw(backgroundExtraAnim1.Texture, new Rectangle(0, 0, 1280, 720), backgroundExtraAnim1.SourceRectangle(backgroundExtra1_animationIndex), Color.White);
                                                }

                                                #endregion

                                                spriteBatch.End();

                                                break;
                                            }
                                        // Scrolling levels use a default Deferred batch, which
                                        // still draws in call order. The three background layers
                                        // go back to front, then the blocks, then the checkpoint
                                        // line on top.
                                        case levelType.Scrolling:
                                            {
                                                //Background assets will be drawn from back to front
                                                spriteBatch.Begin();

                                                #region DRAW_BACKGROUNDS

                                                //If background exists
                                                if (myBackgroundLayer1 != null)
                                                {
                                                    // Each layer is optional; a null layer is skipped.
                                                    // All three receive the same bgTransitionTimer
                                                    // value.
                                                    myBackgroundLayer1.Draw(spriteBatch, bgTransitionTimer);
                                                }

                                                //If background exists
                                                if (myBackgroundLayer2 != null)
                                                {
                                                    myBackgroundLayer2.Draw(spriteBatch, bgTransitionTimer);
                                                }

                                                //If background exists
                                                if (myBackgroundLayer3 != null)
                                                {
                                                    myBackgroundLayer3.Draw(spriteBatch, bgTransitionTimer);
                                                }

                                                #endregion

                                                #region DRAW_BLOCKS

                                                // Every block is drawn twice from its sprite's
                                                // texture: a black copy shifted 2 pixels left and 2
                                                // down as a drop shadow, then the white copy at its
                                                // position. Drawing with only a position anchors the
                                                // texture at its top-left, unlike the origin-based
                                                // entity draws below.
                                                foreach (Block entry in blocks)
                                                {
                                                    //Draw shadow
                                                    spriteBatch.Draw(sprites[entry.spriteRef].texture, entry.position + new Vector2(-2f, 2f), Color.Black);

                                                    //Draw main image
                                                    spriteBatch.Draw(sprites[entry.spriteRef].texture, entry.position, Color.White);
                                                }

                                                #endregion

                                                #region DRAW_CHECKPOINT
                                                //Checkpoint line drawing
                                                if (checkpointAnimation != null)
                                                {
                                                    // The checkpoint animation starts from the
                                                    // CheckpointAnimation0 entry and uses the same
                                                    // time-based frame wrap as the background extra.
                                                    Checkpoint_animationIndex = checkpointAnimation.GetIndex("CheckpointAnimation0");

                                                    Checkpoint_animationIndex += (int)((float)gameTime.TotalGameTime.TotalSeconds * Checkpoint_animationFramesPerSecond) % Checkpoint_animationFrameCount;

                                                    // The checkpoint frame sits at x equal to
                                                    // Checkpoint_animationPosition.X and y equal to
                                                    // currentYPosition plus its offset. It is doubled in
                                                    // size with scale 2, growing from its top-left
                                                    // corner.
                                                    spriteBatch.Draw(checkpointAnimation.Texture, new Vector2(0, currentYPosition) + Checkpoint_animationPosition, checkpointAnimation.SourceRectangle(Checkpoint_animationIndex), Color.White, 0f, new Vector2(), 2f, SpriteEffects.None, 0f);
                                                }
                                                #endregion

                                                spriteBatch.End();

                                                break;
                                            }
                                        // Boss stages draw only the three background layers in
                                        // this pass. Blocks and the checkpoint line are not drawn.
                                        case levelType.ScrollingBossStage:
                                            {
                                                //Background assets will be drawn from back to front
                                                spriteBatch.Begin();

                                                #region DRAW_BACKGROUNDS

                                                //If background exists
                                                if (myBackgroundLayer1 != null)
                                                {
                                                    myBackgroundLayer1.Draw(spriteBatch, bgTransitionTimer);
                                                }

                                                //If background exists
                                                if (myBackgroundLayer2 != null)
                                                {
                                                    myBackgroundLayer2.Draw(spriteBatch, bgTransitionTimer);
                                                }

                                                //If background exists
                                                if (myBackgroundLayer3 != null)
                                                {
                                                    myBackgroundLayer3.Draw(spriteBatch, bgTransitionTimer);
                                                }

                                                #endregion

                                                spriteBatch.End();

                                                break;
                                            }
                                    }

                                    //Continue drawing play elements
                                    spriteBatch.Begin();

                                    //Draw Objects
                                    foreach (Bullet bullet in bullets)
                                    {
                                        // Entities share one Deferred batch, so bullets are drawn
                                        // first, then players, enemies and powerups, each later
                                        // group overlapping the earlier ones. Each bullet gets a
                                        // black shadow shifted (-2, 2) and then its white image,
                                        // both rotated and scaled about the sprite's origin.
                                        // Enemy-owned bullets are flipped vertically; player
                                        // bullets are not.
                                        spriteBatch.Draw(sprites[bullet.SpriteRef].texture, bullet.Position + new Vector2(-2f, 2f),
                                            null, Color.Black, bullet.Rotation,
                                            sprites[bullet.SpriteRef].origin, bullet.Scale,
                                            (bullet.bulletOwner == Bullet.bullet_owner.player) ? SpriteEffects.None : SpriteEffects.FlipVertically, 0);

                                        spriteBatch.Draw(sprites[bullet.SpriteRef].texture, bullet.Position,
                                            null, Color.White, bullet.Rotation,
                                            sprites[bullet.SpriteRef].origin, bullet.Scale,
                                            (bullet.bulletOwner == Bullet.bullet_owner.player) ? SpriteEffects.None : SpriteEffects.FlipVertically, 0);

                                        // When the bullet's sprite has a sprite sheet, an animated
                                        // frame is added on top at Position + animationPosition.
                                        // It uses the bullet's own animation name, rate and frame
                                        // count, and the computed index is written back to
                                        // bullet.animationIndex.
                                        if (sprites[bullet.SpriteRef].spriteSheet != null)
                                        {
                                            bullet.animationIndex = sprites[bullet.SpriteRef].spriteSheet.GetIndex(bullet.animationName);

                                            bullet.animationIndex += (int)((float)gameTime.TotalGameTime.TotalSeconds * bullet.animationFramesPerSecond) % bullet.animationFrameCount;

                                            spriteBatch.Draw(sprites[bullet.SpriteRef].spriteSheet.Texture, bullet.Position + bullet.animationPosition,
                                            sprites[bullet.SpriteRef].spriteSheet.SourceRectangle(bullet.animationIndex), Color.White, bullet.Rotation,
                                            sprites[bullet.SpriteRef].origin, bullet.Scale,
                                            (bullet.bulletOwner == Bullet.bullet_owner.player) ? SpriteEffects.None : SpriteEffects.FlipVertically, 0);
                                        }
                                    }

                                    //Draw Player
                                    foreach (Player player in players)
                                    {
                                        // The main image turns red while damageTimer is above zero
                                        // and stays white otherwise. The black shadow is never
                                        // tinted.
                                        fadeColor = (player.damageTimer > 0f) ? Color.Red : Color.White;

                                        //Determine if ship is looking forward, or if it's banking either way
                                        if (!shipTurningLeft && !shipTurningRight)
                                        {
                                            //Draw shadow
                                            spriteBatch.Draw(sprites[player.SpriteRef].texture, player.Position + new Vector2(-5f, 5f),
                                            null, Color.Black, player.Rotation,
                                            sprites[player.SpriteRef].origin, player.Scale, SpriteEffects.None, 0);

                                            // With neither turn flag set, the player's own sprite
                                            // is used. Its shadow is offset by (-5, 5), further
                                            // than the (-2, 2) used for bullets, blocks and
                                            // powerups.
                                            spriteBatch.Draw(sprites[player.SpriteRef].texture, player.Position,
                                            null, fadeColor, player.Rotation,
                                            sprites[player.SpriteRef].origin, player.Scale, SpriteEffects.None, 0);
                                        }

                                        // Banking uses the fixed sprite slot 65 for every player
                                        // instead of the player's SpriteRef. It is mirrored
                                        // horizontally when turning left and drawn unmirrored when
                                        // turning right. The turn flags are shared fields, not
                                        // per-player values, and if both are true both copies are
                                        // drawn over each other.
                                        if (shipTurningLeft)
                                        {
                                            //Draw shadow
                                            spriteBatch.Draw(sprites[65].texture, player.Position + new Vector2(-5f, 5f),
                                            null, Color.Black, player.Rotation,
                                            sprites[65].origin, player.Scale, SpriteEffects.FlipHorizontally, 0);

                                            spriteBatch.Draw(sprites[65].texture, player.Position,
                                            null, fadeColor, player.Rotation,
                                            sprites[65].origin, player.Scale, SpriteEffects.FlipHorizontally, 0);
                                        }

                                        if (shipTurningRight)
                                        {
                                            //Draw shadow
                                            spriteBatch.Draw(sprites[65].texture, player.Position + new Vector2(-5f, 5f),
                                            null, Color.Black, player.Rotation,
                                            sprites[65].origin, player.Scale, SpriteEffects.None, 0);

                                            spriteBatch.Draw(sprites[65].texture, player.Position,
                                            null, fadeColor, player.Rotation,
                                            sprites[65].origin, player.Scale, SpriteEffects.None, 0);
                                        }

                                        // A shield is drawn only for currentShield 1, 2 or 3; any
                                        // other value draws nothing. Each case sets the same
                                        // 3-frame, 15 fps timing and picks the animation name for
                                        // that shield. At 1.3 s the frame offset is (int)19.5 % 3
                                        // = 19 % 3 = 1.
                                        if (player.ShieldGraphics != null)
                                        {
                                            switch (player.currentShield)
                                            {
                                                case 1:
                                                    player.animationFrameCount = 3;
                                                    player.animationFramesPerSecond = 15;
                                                    player.animationName = "Shield1Animation1";
                                                    player.animationIndex = player.ShieldGraphics.GetIndex(player.animationName);

                                                    player.animationIndex += (int)((float)gameTime.TotalGameTime.TotalSeconds * player.animationFramesPerSecond) % player.animationFrameCount;

                                                    // The shield frame rotates and scales with the ship
                                                    // about the fixed point (33, 21) of the frame, not
                                                    // the ship sprite's origin. It is drawn in plain
                                                    // white, so it does not flash red with damage.
                                                    spriteBatch.Draw(player.ShieldGraphics.Texture, player.Position + player.animationPosition,
                                                    player.ShieldGraphics.SourceRectangle(player.animationIndex), Color.White, player.Rotation,
                                                    new Vector2(33, 21), player.Scale, SpriteEffects.None, 0);

                                                    break;
                                                case 2:
                                                    player.animationFrameCount = 3;
                                                    player.animationFramesPerSecond = 15;
                                                    player.animationName = "Shield2Animation1";
                                                    player.animationIndex = player.ShieldGraphics.GetIndex(player.animationName);

                                                    player.animationIndex += (int)((float)gameTime.TotalGameTime.TotalSeconds * player.animationFramesPerSecond) % player.animationFrameCount;

                                                    spriteBatch.Draw(player.ShieldGraphics.Texture, player.Position + player.animationPosition,
                                                    player.ShieldGraphics.SourceRectangle(player.animationIndex), Color.White, player.Rotation,
                                                    new Vector2(33, 21), player.Scale, SpriteEffects.None, 0);

                                                    break;
                                                case 3:
                                                    player.animationFrameCount = 3;
                                                    player.animationFramesPerSecond = 15;
                                                    player.animationName = "Shield3Animation1";
                                                    player.animationIndex = player.ShieldGraphics.GetIndex(player.animationName);

                                                    player.animationIndex += (int)((float)gameTime.TotalGameTime.TotalSeconds * player.animationFramesPerSecond) % player.animationFrameCount;

                                                    spriteBatch.Draw(player.ShieldGraphics.Texture, player.Position + player.animationPosition,
                                                    player.ShieldGraphics.SourceRectangle(player.animationIndex), Color.White, player.Rotation,
                                                    new Vector2(33, 21), player.Scale, SpriteEffects.None, 0);

                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            //If shield exists, but graphics don't, load graphics then draw next frame
                                            switch (player.currentShield)
                                            {
                                                case 1:
                                                    // With no sheet loaded yet, the sheet matching
                                                    // currentShield is loaded through the content
                                                    // manager and no shield is drawn this frame. The
                                                    // next frame finds ShieldGraphics set and takes the
                                                    // drawing branch. Once set, the sheet stays on that
                                                    // player and is not reloaded here when currentShield
                                                    // changes.
                                                    player.ShieldGraphics = Content.Load<SpriteSheetRuntime.SpriteSheet>("AnimationShield1");
                                                    break;
                                                case 2:
                                                    player.ShieldGraphics = Content.Load<SpriteSheetRuntime.SpriteSheet>("AnimationShield2");
                                                    break;
                                                case 3:
                                                    player.ShieldGraphics = Content.Load<SpriteSheetRuntime.SpriteSheet>("AnimationShield3");
                                                    break;
                                            }
                                        }
                                    }

                                    //Draw Enemies
                                    foreach (Enemy enemy in enemies)
                                    {
                                        #region DRAW_ENEMIES

                                        // Segments are drawn before the enemy's body, so the body
                                        // overlaps them. Each segment uses its own sprite,
                                        // position, rotation, scale and damage flash. A null or
                                        // empty list draws nothing.
                                        if (enemy.segments != null)
                                        {
                                            if (enemy.segments.Count > 0)
                                            {
                                                for (int j = 0; j < enemy.segments.Count; j++)
                                                {
                                                    fadeColor = (enemy.segments[j].damageTimer > 0f) ? Color.Red : Color.White;

                                                    //Draw shadow
                                                    spriteBatch.Draw(sprites[enemy.segments[j].SpriteRef].texture, enemy.segments[j].Position + new Vector2(-5f, 5f),
                                                             null, Color.Black, enemy.segments[j].Rotation,
                                                             sprites[enemy.segments[j].SpriteRef].origin, enemy.segments[j].Scale, SpriteEffects.None, 0);

                                                    spriteBatch.Draw(sprites[enemy.segments[j].SpriteRef].texture, enemy.segments[j].Position,
                                                             null, fadeColor, enemy.segments[j].Rotation,
                                                             sprites[enemy.segments[j].SpriteRef].origin, enemy.segments[j].Scale, SpriteEffects.None, 0);
                                                }
                                            }
                                        }

                                        switch (enemy.currentMode)
                                        {
                                            // In Normal mode the enemy uses SpriteRef with the red
                                            // damage flash. Every other mode uses the alternate
                                            // SpriteRefinv sprite in plain white, with no damage
                                            // tint.
                                            case Enemy.enemyModes.Normal:
                                                fadeColor = (enemy.damageTimer > 0f) ? Color.Red : Color.White;

                                                //Draw shadow
                                                spriteBatch.Draw(sprites[enemy.SpriteRef].texture, enemy.Position + new Vector2(-5f, 5f),
                                                         null, Color.Black, enemy.Rotation,
                                                         sprites[enemy.SpriteRef].origin, enemy.Scale, SpriteEffects.None, 0);

                                                spriteBatch.Draw(sprites[enemy.SpriteRef].texture, enemy.Position,
                                                         null, fadeColor, enemy.Rotation,
                                                         sprites[enemy.SpriteRef].origin, enemy.Scale, SpriteEffects.None, 0);
                                                break;
                                            default:
                                                //Draw shadow
                                                spriteBatch.Draw(sprites[enemy.SpriteRefinv].texture, enemy.Position + new Vector2(-5f, 5f),
                                                         null, Color.Black, enemy.Rotation,
                                                         sprites[enemy.SpriteRefinv].origin, enemy.Scale, SpriteEffects.None, 0);

                                                spriteBatch.Draw(sprites[enemy.SpriteRefinv].texture, enemy.Position,
                                                                     null, Color.White, enemy.Rotation,
                                                         sprites[enemy.SpriteRefinv].origin, enemy.Scale, SpriteEffects.None, 0);
                                                break;
                                        }

                                        // The animated overlay comes from SpriteRef's sheet in
                                        // every mode, including the modes that drew SpriteRefinv
                                        // above. The computed index is stored back on the enemy.
                                        if (sprites[enemy.SpriteRef].spriteSheet != null)
                                        {
                                            enemy.animationIndex = sprites[enemy.SpriteRef].spriteSheet.GetIndex(enemy.animationName);

                                            switch (enemy.enemyType)
                                            {
                                                //Player specific enemy
                                                case (byte)enemyTypes.blueFast:
                                                    //Moving down
                                                    if (enemy.yDir == -1)
                                                    {
                                                        // A blueFast enemy with yDir -1 has its animation
                                                        // offset set to 81 times its scale below its
                                                        // position, so at scale 0.5 the frame sits 40.5
                                                        // pixels lower. Its frames then run normally. This
                                                        // overwrites animationPosition on the enemy object
                                                        // itself.
                                                        enemy.animationPosition = new Vector2(0 * enemy.Scale, 81 * enemy.Scale); //Reverse animation positions

                                                        enemy.animationIndex += (int)((float)gameTime.TotalGameTime.TotalSeconds * enemy.animationFramesPerSecond) % enemy.animationFrameCount;
                                                    }
                                                    else //Moving up
                                                    {
                                                        // For any other yDir the index is set to 0 instead
                                                        // of the GetIndex result, so one still frame is
                                                        // shown. animationPosition keeps whatever value it
                                                        // last had.
                                                        enemy.animationIndex = 0;
                                                    }
                                                    break;
                                                default:
                                                    // Every other enemy type animates from its named
                                                    // animation with the same time-based wrap, so its
                                                    // animationFrameCount must be non-zero.
                                                    enemy.animationIndex += (int)((float)gameTime.TotalGameTime.TotalSeconds * enemy.animationFramesPerSecond) % enemy.animationFrameCount;
                                                    break;
                                            }

                                            // The sheet frame gets its own (-5, 5) black shadow
                                            // and then a tinted copy. Both are offset by
                                            // animationPosition and turned about the static
                                            // sprite's origin.
                                            fadeColor = (enemy.damageTimer > 0f) ? Color.Red : Color.White;

                                            //Draw shadow
                                            spriteBatch.Draw(sprites[enemy.SpriteRef].spriteSheet.Texture, enemy.Position + enemy.animationPosition + new Vector2(-5f, 5f),
                                            sprites[enemy.SpriteRef].spriteSheet.SourceRectangle(enemy.animationIndex), Color.Black, enemy.Rotation,
                                            sprites[enemy.SpriteRef].origin, enemy.Scale,
                                          SpriteEffects.None, 0);

                                            //Draw fill overlay if enemy should start flashing
                                            spriteBatch.Draw(sprites[enemy.SpriteRef].spriteSheet.Texture, enemy.Position + enemy.animationPosition,
                                            sprites[enemy.SpriteRef].spriteSheet.SourceRectangle(enemy.animationIndex), fadeColor, enemy.Rotation,
                                            sprites[enemy.SpriteRef].origin, enemy.Scale,
                                          SpriteEffects.None, 0);
                                        }

                                        // The meter is 8 pixels wide, starts at the enemy's y and
                                        // grows downward by 64 pixels per 15 health. Health 15
                                        // gives 64, health 6 gives 25 (25.6 truncated), and health
                                        // 30 gives 128. Its x is the enemy's x minus half the
                                        // static texture's width, halved in integer division, so a
                                        // 75-pixel texture gives 37.
                                        Rectangle drawMeter = new Rectangle((int)(enemy.Position.X - sprites[enemy.SpriteRef].texture.Width / 2), (int)(enemy.Position.Y), 8, (int)(64 * (enemy.Health / 15f)));

                                        // Every enemy gets a meter, tinted with an alpha of 55 out
                                        // of 255.
                                        spriteBatch.Draw(healthMeterTexture, drawMeter, new Color(255, 255, 255, 55));
                                        #endregion
                                    }

                                    //Draw Powerups
                                    foreach (Powerup powerup in powerups)
                                    {
                                        #region DRAW_POWERUPS

                                        // powerup.Draw receives the sprite's texture and origin
                                        // and runs before the shadow and main image, so anything
                                        // it draws lies underneath them.
                                        powerup.Draw(spriteBatch, sprites[powerup.SpriteRef].texture, sprites[powerup.SpriteRef].origin);

                                        //Draw shadow
                                        spriteBatch.Draw(sprites[powerup.SpriteRef].texture, powerup.Position + new Vector2(-2f, 2f),
                                                     null, Color.Black, powerup.Rotation,
                                                     sprites[powerup.SpriteRef].origin, powerup.Scale, SpriteEffects.None, 0);

                                        //Draw main image
                                        spriteBatch.Draw(sprites[powerup.SpriteRef].texture, powerup.Position,
                                                     null, Color.White, powerup.Rotation,
                                                     sprites[powerup.SpriteRef].origin, powerup.Scale, SpriteEffects.None, 0);
                                        #endregion
                                    }

                                    // Closing the entity batch here means every entity is
                                    // submitted before any particle system, so particles are drawn
                                    // over all entities.
                                    spriteBatch.End();

                                    //Draw particle systems LIGHT SIDE BLEND
                                    spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

                                    #region DRAW_PARTICLE_SYSTEMS

                                    //Draw particle systems
                                    foreach (ExplosionParticleSystem ps in particleSystems)
                                    {
                                        // Particle systems use their own Immediate, alpha-blended
                                        // batch. Each system draws with the texture of its
                                        // SpriteRef.
                                        ps.Draw(spriteBatch, sprites[ps.SpriteRef].texture);
                                    }

                                    #endregion

                                    spriteBatch.End();

                                    // The HUD batch is the last pass in the Play state, so score,
                                    // lives, cash, weapon, clock and countdown sit above
                                    // everything else. All HUD figures come from players[0], so
                                    // the list must hold at least one player here.
                                    spriteBatch.Begin();

                                    #region DRAW_UI_ELEMENTS

                                    //Draw UI elements

                                    //Score
                                    spriteBatch.DrawString(ScoreFont, string.Format("Score: {0:00000}", players[0].score),
                                        new Vector2(safeBounds.Left, safeBounds.Top), Color.Black);

                                    // The score is drawn in black at the safe area's top-left and
                                    // again in yellow shifted (2, 2). It is zero-padded to five
                                    // digits: 42 prints as 00042, and longer scores print in full.
                                    spriteBatch.DrawString(ScoreFont, string.Format("Score: {0:00000}", players[0].score),
                                        new Vector2(safeBounds.Left, safeBounds.Top) + new Vector2(2, 2), Color.Yellow);

                                    //Lives

                                    //Add support for segmented life counter
                                    if (players[0].Lives < 4)
                                    {
                                        //Default
                                        for (int i = 0; i < players[0].Lives; i++)
                                        {
                                            // Up to three lives are shown as separate icons, one
                                            // per life, 1.75 line spacings below the top (56
                                            // pixels for a 32-pixel font). Each icon is a square
                                            // one line high, but icons step right by the texture's
                                            // width, not by the icon size. Zero lives draws
                                            // nothing.
                                            spriteBatch.Draw(sprites[players[0].SpriteRef].texture, new Rectangle(safeBounds.Left + i * sprites[players[0].SpriteRef].texture.Width, safeBounds.Top + (int)(ScoreFont.LineSpacing * 1.75f), ScoreFont.LineSpacing, ScoreFont.LineSpacing),
                                            Color.Black);

                                            // The white icon shares the black icon's top-left
                                            // corner but is 2 pixels larger in each direction.
                                            spriteBatch.Draw(sprites[players[0].SpriteRef].texture, new Rectangle(safeBounds.Left + i * sprites[players[0].SpriteRef].texture.Width, safeBounds.Top + (int)(ScoreFont.LineSpacing * 1.75f), ScoreFont.LineSpacing + 2, ScoreFont.LineSpacing + 2),
                                            Color.White);
                                        }
                                    }
                                    else
                                    {
                                        //Above 3 lives draws X (Dropped shadow)
                                        //Base
                                        spriteBatch.Draw(sprites[players[0].SpriteRef].texture, new Rectangle(safeBounds.Left, safeBounds.Top + ScoreFont.LineSpacing * 2, ScoreFont.LineSpacing, ScoreFont.LineSpacing),
                                            Color.Black);

                                        // From four lives up, a single icon sits two line spacings
                                        // below the top, followed by a count. Five lives prints "
                                        // X 05" and 123 prints " X 123".
                                        spriteBatch.Draw(sprites[players[0].SpriteRef].texture, new Rectangle(safeBounds.Left, safeBounds.Top + ScoreFont.LineSpacing * 2, ScoreFont.LineSpacing + 2, ScoreFont.LineSpacing + 2),
                                            Color.White);
                                        
                                        // The count text starts at the texture's width minus 20
                                        // pixels past the safe left edge and 4 pixels below the
                                        // icon's top. The yellow copy is shifted (2, 2) over the
                                        // black one.
                                        spriteBatch.DrawString(ScoreFont, string.Format(" X {0:00}", players[0].Lives),
                                        new Vector2(safeBounds.Left + sprites[players[0].SpriteRef].texture.Width - 20, safeBounds.Top + ScoreFont.LineSpacing * 2 + 4), Color.Black);

                                        spriteBatch.DrawString(ScoreFont, string.Format(" X {0:00}", players[0].Lives),
                                            new Vector2(safeBounds.Left + sprites[players[0].SpriteRef].texture.Width - 20, safeBounds.Top + ScoreFont.LineSpacing * 2 + 4) + new Vector2(2, 2), Color.Yellow);
                                    }

                                    //Cash
                                    spriteBatch.Draw(cashICONTexture, new Rectangle(safeBounds.Left - 2, safeBounds.Top - 2 + ScoreFont.LineSpacing * 3, ScoreFont.LineSpacing, ScoreFont.LineSpacing),
                                        Color.Black);

                                    // Cash is the third HUD row. Its icon is one line high with a
                                    // black copy at (-2, -2), and the amount is printed as plain
                                    // text 42 pixels right of the safe edge, black and then yellow
                                    // at (2, 2).
                                    spriteBatch.Draw(cashICONTexture, new Rectangle(safeBounds.Left, safeBounds.Top + ScoreFont.LineSpacing * 3, ScoreFont.LineSpacing, ScoreFont.LineSpacing),
                                        Color.White);

                                    spriteBatch.DrawString(ScoreFont, players[0].Cash.ToString(), new Vector2(safeBounds.Left + 42, safeBounds.Top + ScoreFont.LineSpacing * 3), Color.Black);

                                    spriteBatch.DrawString(ScoreFont, players[0].Cash.ToString(), new Vector2(safeBounds.Left + 42, safeBounds.Top + ScoreFont.LineSpacing * 3) + new Vector2(2, 2), Color.Yellow);

                                    //Current weapon display
                                    float xLocation = safeBounds.Right - 128;

                                    // The weapon panel is anchored 128 pixels in from the safe
                                    // area's right edge and 20 below its top, with a black copy at
                                    // (-2, 2) underneath.
                                    spriteBatch.Draw(weaponCurrentSelection, new Vector2(xLocation, safeBounds.Top + 20) + new Vector2(-2f, 2f),
                                            Color.Black);

                                    spriteBatch.Draw(weaponCurrentSelection, new Vector2(xLocation, safeBounds.Top + 20),
                                            Color.White);

                                    // A new Bullet is built from the current weapon each frame
                                    // only to read the SpriteRef its constructor picks. The panel
                                    // icon therefore uses the sprite that a player bullet of that
                                    // weapon receives.
                                    Bullet tempBullet = new Bullet((byte)players[0].currentWeapon, Bullet.bullet_owner.player);

                                    int spriteRef = tempBullet.SpriteRef; //Fill small texture slot

                                    switch (spriteRef)
                                    {
                                        // Sprite 3 is shown using sprite slot 62's texture, placed
                                        // at (68, 60) inside the panel but with sprite 3's origin.
                                        // All other sprites use their own texture at (67, 55).
                                        case 3: //Dev weapon
                                            spriteBatch.Draw(sprites[62].texture, new Vector2(xLocation + 68, safeBounds.Top + 60) + new Vector2(-2f, 2f),
                                            null, Color.Black, 0f,
                                            sprites[spriteRef].origin, 1, SpriteEffects.None, 0);

                                            spriteBatch.Draw(sprites[62].texture, new Vector2(xLocation + 68, safeBounds.Top + 60),
                                            null, Color.White, 0f,
                                            sprites[spriteRef].origin, 1, SpriteEffects.None, 0);
                                            break;
                                        default:
                                            float scale = 1f;

                                            // Sprite 13 is shrunk to 0.55 of its size in the
                                            // panel; all other sprites draw at full size.
                                            if (spriteRef == 13)
                                            {
                                                scale = .55f;
                                            }

                                            spriteBatch.Draw(sprites[spriteRef].texture, new Vector2(xLocation + 67, safeBounds.Top + 55) + new Vector2(-2f, 2f),
                                            null, Color.Black, 0f,
                                            sprites[spriteRef].origin, scale, SpriteEffects.None, 0);

                                            spriteBatch.Draw(sprites[spriteRef].texture, new Vector2(xLocation + 67, safeBounds.Top + 55),
                                            null, Color.White, 0f,
                                            sprites[spriteRef].origin, scale, SpriteEffects.None, 0);
                                            break;
                                    }

                                    //Draw clock
                                    if (gameClock.Milliseconds > 0)
                                    {
                                        // The clock is drawn only while gameClock.Milliseconds is
                                        // positive, and it lays itself out within safeBounds.
                                        gameClock.Draw(spriteBatch, ScoreFont, safeBounds);
                                    }

                                    #region DRAW_CHECKPOINT
                                    //Draw number when checkpoint starts
                                    if (Checkpoint_CountdownString != "")
                                    {
                                        // Rotation is 0.025 × wavePhase radians, so it swings
                                        // between 0 and 0.05. Scale is 3 + wavePhase / 2, so it
                                        // swings between 3 and 4. At wavePhase 1 the text is
                                        // tilted 0.025 radians and drawn at 3.5 times its size.
                                        float textRotationWobble = 5f * (wavePhase * 0.005f);

                                        float textScaleWobble = 3f + (wavePhase * 0.5f);

                                        // The position is the safe area's centre minus half the
                                        // unscaled text size, and the origin is that same half
                                        // size. For text measuring 40 by 30 in a 1280x720 safe
                                        // area at (0, 0), the draw point is (620, 345). The text's
                                        // point (20, 15) lands there, and the text rotates and
                                        // scales around it.
                                        float textXPos = ((safeBounds.Width / 2) + safeBounds.X) - ScoreFont.MeasureString(Checkpoint_CountdownString).X / 2f;
                                        float textYPos = ((safeBounds.Height / 2) + safeBounds.Y) - ScoreFont.MeasureString(Checkpoint_CountdownString).Y / 2f;

                                        spriteBatch.DrawString(ScoreFont, Checkpoint_CountdownString,
                                            new Vector2(textXPos, textYPos),
                                         Color.DarkGray, textRotationWobble,
                                         new Vector2(ScoreFont.MeasureString(Checkpoint_CountdownString).X / 2f, ScoreFont.MeasureString(Checkpoint_CountdownString).Y / 2f), textScaleWobble,
                                         SpriteEffects.None, 0f);

                                        // The dark grey copy is drawn first and the yellow copy 2
                                        // pixels right and down, so the grey shows up and to the
                                        // left of the yellow text.
                                        spriteBatch.DrawString(ScoreFont, Checkpoint_CountdownString,
                                                new Vector2(textXPos, textYPos) + new Vector2(2f, 2f),
                                             Color.Yellow, textRotationWobble,
                                             new Vector2(ScoreFont.MeasureString(Checkpoint_CountdownString).X / 2f, ScoreFont.MeasureString(Checkpoint_CountdownString).Y / 2f), textScaleWobble,
                                             SpriteEffects.None, 0f);
                                    }
                                    #endregion

                                    #endregion

                                    spriteBatch.End();
                                }
                                #endregion

                                break;
                            }
                        case GameState.Paused:
                            {
                                #region DRAW_PAUSED

                                    // The pause screen draws the three background layers and its
                                    // image, not the play field, so all three layers must be
                                    // non-null here.
                                    if (menuTexture == null)
                                    {
                                        menuTexture = Content.Load<Texture2D>("paused");
                                    }

                                    //Begin drawing stuff
                                    spriteBatch.Begin();

                                    myBackgroundLayer1.Draw(spriteBatch, bgTransitionTimer);

                                    myBackgroundLayer2.Draw(spriteBatch, bgTransitionTimer);

                                    myBackgroundLayer3.Draw(spriteBatch, bgTransitionTimer);

                                    // The menu image is stretched to exactly the safe area
                                    // rectangle.
                                    spriteBatch.Draw(menuTexture, safeBounds, Color.White);

                                    //Draw stuff
                                    string mmText1 = "Resume Game";
                                    string mmText2 = "Options";
                                    string mmText3 = "Exit to main menu";
                                    string mmText4 = "Purchase the full game";

                                    // Menu lines are centred using an estimate of 18 pixels per
                                    // character times textscale, so "Resume Game" at textscale 1
                                    // starts 99 pixels left of the safe centre. Item n sits n line
                                    // spacings below a baseline 256 pixels above the safe bottom.
                                    // The item whose index matches mainMenuCurrentSelection is
                                    // drawn at mainMenuSelectionScale from the same top-left
                                    // point, so it grows right and down.
                                    spriteBatch.DrawString(ScoreFont, mmText1, new Vector2(safeBounds.Left + safeBounds.Width / 2 - mmText1.Length * (18f * textscale) / 2f, safeBounds.Bottom - (256) + ScoreFont.LineSpacing), Color.Yellow,
                                        0f, new Vector2(), (mainMenuCurrentSelection == 0) ? mainMenuSelectionScale : textscale, SpriteEffects.None, 0f);

                                    spriteBatch.DrawString(ScoreFont, mmText2, new Vector2(safeBounds.Left + safeBounds.Width / 2 - mmText2.Length * (18f * textscale) / 2f, safeBounds.Bottom - (256) + ScoreFont.LineSpacing * 2), Color.Yellow,
                                        0f, new Vector2(), (mainMenuCurrentSelection == 1) ? mainMenuSelectionScale : textscale, SpriteEffects.None, 0f);

                                    spriteBatch.DrawString(ScoreFont, mmText3, new Vector2(safeBounds.Left + safeBounds.Width / 2 - mmText3.Length * (18f * textscale) / 2f, safeBounds.Bottom - (256) + ScoreFont.LineSpacing * 3), Color.Yellow,
                                        0f, new Vector2(), (mainMenuCurrentSelection == 2) ? mainMenuSelectionScale : textscale, SpriteEffects.None, 0f);

                                    // The purchase line appears only in trial mode while
                                    // windowsPurchased is false. It uses selection index 3.
                                    if (Guide.IsTrialMode && !windowsPurchased)
                                    {
                                        spriteBatch.DrawString(ScoreFont, mmText4, new Vector2(safeBounds.Left + safeBounds.Width / 2 - mmText4.Length * (18f * textscale) / 2f, safeBounds.Bottom - (256) + ScoreFont.LineSpacing * 4), Color.Yellow,
                                        0f, new Vector2(), (mainMenuCurrentSelection == 3) ? mainMenuSelectionScale : textscale, SpriteEffects.None, 0f);
                                    }

                                    //End drawing stuff
                                    spriteBatch.End();

                                #endregion

                                break;
                            }
                        case GameState.WinStage:
                            {
                                #region DRAW_WinStage

                                // The stage-clear screen is drawn only when the stage was not
                                // started from stage select. Otherwise this case draws nothing
                                // over the black clear.
                                if (startingFromStageSelect == false)
                                {
                                    if (menuTexture == null)
                                    {
                                        menuTexture = Content.Load<Texture2D>("stageClear");
                                    }

                                    //Begin drawing stuff
                                    spriteBatch.Begin();

                                    myBackgroundLayer1.Draw(spriteBatch, bgTransitionTimer);

                                    myBackgroundLayer2.Draw(spriteBatch, bgTransitionTimer);

                                    myBackgroundLayer3.Draw(spriteBatch, bgTransitionTimer);

                                    spriteBatch.Draw(menuTexture, safeBounds, Color.White);

                                    //Draw stuff
                                    if (lastLevelType == levelType.Stationary ||
                                        lastLevelType == levelType.ScrollingBossStage)
                                    {
                                        // Shot statistics appear only after Stationary or
                                        // ScrollingBossStage levels, as three lines starting 320
                                        // pixels above the safe bottom. shotPercentage is printed
                                        // as stored, followed by a percent sign.
                                        string wsText1 = string.Format("Total shots fired: {0}", players[0].shotsFired);
                                        string wsText2 = string.Format("Total shots missed: {0}", players[0].shotsMissed);
                                        string wsText3 = string.Format("Accuracy: {0}%", players[0].shotPercentage);

                                        spriteBatch.DrawString(ScoreFont, wsText1, new Vector2(safeBounds.Left + safeBounds.Width / 2 - wsText1.Length * (18f * textscale) / 2f, safeBounds.Bottom - (320)), Color.Yellow,
                                            0f, new Vector2(), textscale, SpriteEffects.None, 0f);

                                        spriteBatch.DrawString(ScoreFont, wsText2, new Vector2(safeBounds.Left + safeBounds.Width / 2 - wsText2.Length * (18f * textscale) / 2f, safeBounds.Bottom - (320) + ScoreFont.LineSpacing), Color.Yellow,
                                            0f, new Vector2(), textscale, SpriteEffects.None, 0f);

                                        spriteBatch.DrawString(ScoreFont, wsText3, new Vector2(safeBounds.Left + safeBounds.Width / 2 - wsText3.Length * (18f * textscale) / 2f, safeBounds.Bottom - (320) + ScoreFont.LineSpacing * 2), Color.Yellow,
                                            0f, new Vector2(), textscale, SpriteEffects.None, 0f);
                                    }

                                    //End drawing stuff
                                    spriteBatch.End();
                                }

                                #endregion

                                break;
                            }
                        case GameState.LoseStage:
                            {
                                #region DRAW_LoseStage

                                if (menuTexture == null)
                                {
                                    menuTexture = Content.Load<Texture2D>("stageFailed");
                                }

                                //Begin drawing stuff
                                spriteBatch.Begin();

                                myBackgroundLayer1.Draw(spriteBatch, bgTransitionTimer);

                                myBackgroundLayer2.Draw(spriteBatch, bgTransitionTimer);

                                myBackgroundLayer3.Draw(spriteBatch, bgTransitionTimer);

                                spriteBatch.Draw(menuTexture, safeBounds, Color.White);

                                //Draw stuff
                                string lsText1 = string.Format("(Continues - {0})", players[0].Continues);

                                // The continues line is moved 16 pixels right of the usual
                                // centring and sits 336 pixels above the safe bottom.
                                spriteBatch.DrawString(ScoreFont, lsText1, new Vector2(safeBounds.Left + 16 + safeBounds.Width / 2 - lsText1.Length * (18f * textscale) / 2f, safeBounds.Bottom - (336)), Color.Yellow,
                                    0f, new Vector2(), textscale, SpriteEffects.None, 0f);

                                //End drawing stuff
                                spriteBatch.End();

                                #endregion

                                break;
                            }
                        case GameState.WinGame:
                            {
                                #region DRAW_WinGame

                                if (menuTexture == null)
                                {
                                    menuTexture = Content.Load<Texture2D>("winGame");
                                }

                                //Begin drawing stuff
                                spriteBatch.Begin();

                                myBackgroundLayer1.Draw(spriteBatch, bgTransitionTimer);

                                myBackgroundLayer2.Draw(spriteBatch, bgTransitionTimer);

                                myBackgroundLayer3.Draw(spriteBatch, bgTransitionTimer);

                                spriteBatch.Draw(menuTexture, safeBounds, Color.White);

                                //Draw stuff
                                string wgText1 = string.Format("Remaining cash: ${0}", players[0].Cash);

                                // 2500 is added only to the printed final score; players[0].score
                                // itself is not changed.
                                string wgText2 = string.Format("Final score: {0}", players[0].score + 2500);

                                // The cash line sits one line spacing above the score line, which
                                // is 256 pixels above the safe bottom.
                                spriteBatch.DrawString(ScoreFont, wgText1, new Vector2(safeBounds.Left + safeBounds.Width / 2 - wgText1.Length * (18f * textscale) / 2f, safeBounds.Bottom - (256 + ScoreFont.LineSpacing)), Color.Yellow,
                                    0f, new Vector2(), textscale, SpriteEffects.None, 0f);

                                spriteBatch.DrawString(ScoreFont, wgText2, new Vector2(safeBounds.Left + safeBounds.Width / 2 - wgText2.Length * (18f * textscale) / 2f, safeBounds.Bottom - (256)), Color.Yellow,
                                0f, new Vector2(), textscale, SpriteEffects.None, 0f);

                                //End drawing stuff
                                spriteBatch.End();

                                #endregion

                                break;
                            }
                        case GameState.LoseGame:
                            {
                                #region DRAW_LoseGame

                                if (menuTexture == null)
                                {
                                    menuTexture = Content.Load<Texture2D>("loseGame");
                                }

                                //Begin drawing stuff
                                spriteBatch.Begin();

                                // The game-over screen shows only the background layers and the
                                // loseGame image, with no text.
                                myBackgroundLayer1.Draw(spriteBatch, bgTransitionTimer);

                                myBackgroundLayer2.Draw(spriteBatch, bgTransitionTimer);

                                myBackgroundLayer3.Draw(spriteBatch, bgTransitionTimer);

                                spriteBatch.Draw(menuTexture, safeBounds, Color.White);

                                //End drawing stuff
                                spriteBatch.End();

                                #endregion

                                break;
                            }
                        case GameState.MainMenu:
                            {
                                #region DRAW_MAIN_MENU
                                    //Draw menu elements here

                                    if (menuTexture == null)
                                    {
                                        menuTexture = Content.Load<Texture2D>("mainMenu");
                                    }

                                    //Begin drawing stuff
                                    spriteBatch.Begin();

                                    myBackgroundLayer1.Draw(spriteBatch, bgTransitionTimer);

                                    myBackgroundLayer2.Draw(spriteBatch, bgTransitionTimer);

                                    myBackgroundLayer3.Draw(spriteBatch, bgTransitionTimer);

                                    spriteBatch.Draw(menuTexture, safeBounds, Color.White);

                                    //Draw stuff
                                    string mmText1 = "Play Now!";
                                    string mmText2 = "Options";
                                    string mmText3 = "Highscores";
                                    string mmText4 = "How To Play";
                                    string mmText5 = "Credits";
                                    string mmText6 = "Exit";
                                    string mmText7 = null;

                                    // mmText7 is set in trial mode or when windowsPurchased is
                                    // false, but the check further down draws it only when trial
                                    // mode is on, as the seventh item with selection index 6.
                                    if (Guide.IsTrialMode || !windowsPurchased)
                                    {
                                        mmText7 = "Buy the game";
                                    }

                                    // The menu block starts 320 pixels above the safe bottom, or
                                    // 352 in trial mode, which lifts every item by 32 pixels in
                                    // the only mode where a seventh line is drawn. With a 684
                                    // bottom, pushY 320 and 32-pixel lines, "Play Now!" lands at y
                                    // 396 and "Exit" at y 556.
                                    float pushY = 320;

                                    if (Guide.IsTrialMode)
                                    {
                                        pushY = pushY + 32;
                                    }

                                    spriteBatch.DrawString(ScoreFont, mmText1, new Vector2(safeBounds.Left + safeBounds.Width / 2 - mmText1.Length * (18f * textscale) / 2f, safeBounds.Bottom - (pushY) + ScoreFont.LineSpacing), Color.Yellow,
                                        0f, new Vector2(), (mainMenuCurrentSelection == 0) ? mainMenuSelectionScale : textscale, SpriteEffects.None, 0f);

                                    spriteBatch.DrawString(ScoreFont, mmText2, new Vector2(safeBounds.Left + safeBounds.Width / 2 - mmText2.Length * (18f * textscale) / 2f, safeBounds.Bottom - (pushY) + ScoreFont.LineSpacing * 2), Color.Yellow,
                                        0f, new Vector2(), (mainMenuCurrentSelection == 1) ? mainMenuSelectionScale : textscale, SpriteEffects.None, 0f);

                                    spriteBatch.DrawString(ScoreFont, mmText3, new Vector2(safeBounds.Left + safeBounds.Width / 2 - mmText3.Length * (18f * textscale) / 2f, safeBounds.Bottom - (pushY) + ScoreFont.LineSpacing * 3), Color.Yellow,
                                        0f, new Vector2(), (mainMenuCurrentSelection == 2) ? mainMenuSelectionScale : textscale, SpriteEffects.None, 0f);

                                    spriteBatch.DrawString(ScoreFont, mmText4, new Vector2(safeBounds.Left + safeBounds.Width / 2 - mmText4.Length * (18f * textscale) / 2f, safeBounds.Bottom - (pushY) + ScoreFont.LineSpacing * 4), Color.Yellow,
                                        0f, new Vector2(), (mainMenuCurrentSelection == 3) ? mainMenuSelectionScale : textscale, SpriteEffects.None, 0f);

                                    spriteBatch.DrawString(ScoreFont, mmText5, new Vector2(safeBounds.Left + safeBounds.Width / 2 - mmText5.Length * (18f * textscale) / 2f, safeBounds.Bottom - (pushY) + ScoreFont.LineSpacing * 5), Color.Yellow,
                                        0f, new Vector2(), (mainMenuCurrentSelection == 4) ? mainMenuSelectionScale : textscale, SpriteEffects.None, 0f);

                                    spriteBatch.DrawString(ScoreFont, mmText6, new Vector2(safeBounds.Left + safeBounds.Width / 2 - mmText6.Length * (18f * textscale) / 2f, safeBounds.Bottom - (pushY) + ScoreFont.LineSpacing * 6), Color.Yellow,
                                        0f, new Vector2(), (mainMenuCurrentSelection == 5) ? mainMenuSelectionScale : textscale, SpriteEffects.None, 0f);

                                    if (Guide.IsTrialMode && mmText7 != null)
                                    {
                                        spriteBatch.DrawString(ScoreFont, mmText7, new Vector2(safeBounds.Left + safeBounds.Width / 2 - mmText7.Length * (18f * textscale) / 2f, safeBounds.Bottom - (pushY) + ScoreFont.LineSpacing * 7), Color.Yellow,
                                        0f, new Vector2(), (mainMenuCurrentSelection == 6) ? mainMenuSelectionScale : textscale, SpriteEffects.None, 0f);

                                    }

                                    //End drawing stuff
                                    spriteBatch.End();
                                #endregion

                                break;
                            }
                        case GameState.AreYouSure:
                            {
                                #region AREYOUSURE
                                //Draw menu elements here

                                if (menuTexture == null)
                                {
                                    menuTexture = Content.Load<Texture2D>("AreYouSure");
                                }

                                //Begin drawing stuff
                                spriteBatch.Begin();

                                myBackgroundLayer1.Draw(spriteBatch, bgTransitionTimer);

                                myBackgroundLayer2.Draw(spriteBatch, bgTransitionTimer);

                                myBackgroundLayer3.Draw(spriteBatch, bgTransitionTimer);

                                spriteBatch.Draw(menuTexture, safeBounds, Color.White);

                                //Draw stuff
                                string mmText1 = "Yes";
                                string mmText2 = "No";

                                // Yes and No use the layout shared by the confirm screens: Yes
                                // sits 256 pixels above the safe bottom and No one line below it.
                                // Yes is index 0 and No is index 1.
                                spriteBatch.DrawString(ScoreFont, mmText1, new Vector2(safeBounds.Left + safeBounds.Width / 2 - mmText1.Length * (18f * textscale) / 2f, safeBounds.Bottom - (256)), Color.Yellow,
                                    0f, new Vector2(), (mainMenuCurrentSelection == 0) ? mainMenuSelectionScale : textscale, SpriteEffects.None, 0f);

                                spriteBatch.DrawString(ScoreFont, mmText2, new Vector2(safeBounds.Left + safeBounds.Width / 2 - mmText2.Length * (18f * textscale) / 2f, safeBounds.Bottom - (256) + ScoreFont.LineSpacing), Color.Yellow,
                                    0f, new Vector2(), (mainMenuCurrentSelection == 1) ? mainMenuSelectionScale : textscale, SpriteEffects.None, 0f);

                                //End drawing stuff
                                spriteBatch.End();
                                #endregion

                                break;
                            }
                        case GameState.ConfirmPurchase:
                            {
                                #region CONFIRMPURCHASE
                                //Draw menu elements here

                                if (menuTexture == null)
                                {
                                    menuTexture = Content.Load<Texture2D>("ConfirmPurchase");
                                }

                                //Begin drawing stuff
                                spriteBatch.Begin();

                                myBackgroundLayer1.Draw(spriteBatch, bgTransitionTimer);

                                myBackgroundLayer2.Draw(spriteBatch, bgTransitionTimer);

                                myBackgroundLayer3.Draw(spriteBatch, bgTransitionTimer);

                                spriteBatch.Draw(menuTexture, safeBounds, Color.White);

                                //Draw stuff
                                string mmText1 = "Yes";
                                string mmText2 = "No";

                                spriteBatch.DrawString(ScoreFont, mmText1, new Vector2(safeBounds.Left + safeBounds.Width / 2 - mmText1.Length * (18f * textscale) / 2f, safeBounds.Bottom - (256)), Color.Yellow,
                                    0f, new Vector2(), (mainMenuCurrentSelection == 0) ? mainMenuSelectionScale : textscale, SpriteEffects.None, 0f);

                                spriteBatch.DrawString(ScoreFont, mmText2, new Vector2(safeBounds.Left + safeBounds.Width / 2 - mmText2.Length * (18f * textscale) / 2f, safeBounds.Bottom - (256) + ScoreFont.LineSpacing), Color.Yellow,
                                    0f, new Vector2(), (mainMenuCurrentSelection == 1) ? mainMenuSelectionScale : textscale, SpriteEffects.None, 0f);

                                //End drawing stuff
                                spriteBatch.End();
                                #endregion

                                break;
                            }
                        case GameState.StoryMode:
                            {
                                #region STORY MODE

                                if (menuTexture == null)
                                {
                                    menuTexture = Content.Load<Texture2D>("storyScreen");
                                }

                                // Begin is called before the try and End after it, so the batch is
                                // closed even when a background layer or the story throws. The
                                // empty catch drops the exception, and whatever was drawn before
                                // it stays in the batch.
                                spriteBatch.Begin();

                                //Failsafe for "A story in storymode is not currently being offered; did you mean to change levels?"
                                try
                                {
                                    myBackgroundLayer1.Draw(spriteBatch, bgTransitionTimer);

                                    myBackgroundLayer2.Draw(spriteBatch, bgTransitionTimer);

                                    myBackgroundLayer3.Draw(spriteBatch, bgTransitionTimer);

                                    // The story draws itself with the current menuTexture, the
                                    // score font and the safe area. With no current story, only
                                    // the backgrounds show.
                                    if (curStory != null)
                                    {
                                        curStory.Draw(spriteBatch, menuTexture, ScoreFont, safeBounds);
                                    }
                                }
                                catch
                                {

                                }

                                spriteBatch.End();
                                #endregion

                                break;
                            }
                        // The warp state draws only the three background layers, with no image or
                        // text.
                        case GameState.Warp:
                            {
                                #region DRAW_WARP
                                //Draw warp screen here
                                spriteBatch.Begin();

                                //Draw bottom level background
                                myBackgroundLayer1.Draw(spriteBatch, bgTransitionTimer);

                                //Draw middle level background
                                myBackgroundLayer2.Draw(spriteBatch, bgTransitionTimer);

                                //Draw top level background
                                myBackgroundLayer3.Draw(spriteBatch, bgTransitionTimer);

                                spriteBatch.End();
                                #endregion

                                break;
                            }
                        case GameState.WeaponShop:
                            {
                                #region WEAPON SHOP

                                // The shop screen is drawn only while curShop is set; otherwise
                                // the frame stays black. The shop receives player 0 and the whole
                                // sprite table.
                                if (curShop != null)
                                {
                                    if (menuTexture == null)
                                        menuTexture = Content.Load<Texture2D>("weaponShop");

                                    spriteBatch.Begin();

                                    if (curShop != null)
                                    {
                                        curShop.Draw(spriteBatch, menuTexture, ScoreFont, safeBounds, players[0], sprites);
                                    }

                                    spriteBatch.End();
                                }
                            }
                            #endregion
                            break;
                        case GameState.HighScores:
                            {
                                #region DRAW_HIGHSCORES
                                //Draw highscores here
                                if (menuTexture == null)
                                {
                                    // This case only loads the overlay into menuTexture. No batch
                                    // is opened and nothing is drawn here.
                                    menuTexture = Content.Load<Texture2D>("HighscoreOverlay");
                                }
                                #endregion
                                break;
                            }
                        case GameState.HowToPlay:
                            {
                                #region DRAW_HOWTOPLAY

                                if (menuTexture == null)
                                {
                                    menuTexture = Content.Load<Texture2D>("HowToPlayScreen");
                                }

                                //Begin drawing stuff
                                spriteBatch.Begin();

                                myBackgroundLayer1.Draw(spriteBatch, bgTransitionTimer);

                                myBackgroundLayer2.Draw(spriteBatch, bgTransitionTimer);

                                myBackgroundLayer3.Draw(spriteBatch, bgTransitionTimer);

                                // The how-to-play screen is just the background layers under its
                                // stretched image.
                                spriteBatch.Draw(menuTexture, safeBounds, Color.White);

                                //End drawing stuff
                                spriteBatch.End();

                                #endregion

                                break;
                            }
                        case GameState.OptionsScreen:
                            {
                                #region DRAW_OPTIONS_SCREEN

                                //Draw menu elements here

                                if (menuTexture == null)
                                {
                                    menuTexture = Content.Load<Texture2D>("OptionsScreen");
                                }

                                //Begin drawing stuff
                                spriteBatch.Begin();

                                myBackgroundLayer1.Draw(spriteBatch, bgTransitionTimer);

                                myBackgroundLayer2.Draw(spriteBatch, bgTransitionTimer);

                                myBackgroundLayer3.Draw(spriteBatch, bgTransitionTimer);

                                spriteBatch.Draw(menuTexture, safeBounds, Color.White);

                                //Draw stuff
                                string mmText1 = string.Format("Music: {0}", (musicON) ? "On" : "Off");

                                // The volume line shows musicVolume as stored, between angle
                                // brackets, for example "Music Volume: < 80% >".
                                string mmText2 = string.Format("Music Volume: < {0}% >", musicVolume);

                                string mmText3 = string.Format("SoundFX: {0}", sfxON ? "On" : "Off");

                                string mmText4 = string.Format("Rumble: {0}", rumbleON ? "On" : "Off");

                                // The four option lines start 256 pixels above the safe bottom,
                                // with indices 0 to 3. Music, sound effects and rumble read On or
                                // Off from their flags.
                                spriteBatch.DrawString(ScoreFont, mmText1, new Vector2(safeBounds.Left + safeBounds.Width / 2 - mmText1.Length * (18f * textscale) / 2f, safeBounds.Bottom - (256)), Color.Yellow,
                                    0f, new Vector2(), (mainMenuCurrentSelection == 0) ? mainMenuSelectionScale : textscale, SpriteEffects.None, 0f);

                                spriteBatch.DrawString(ScoreFont, mmText2, new Vector2(safeBounds.Left + safeBounds.Width / 2 - mmText2.Length * (18f * textscale) / 2f, safeBounds.Bottom - (256) + ScoreFont.LineSpacing), Color.Yellow,
                                    0f, new Vector2(), (mainMenuCurrentSelection == 1) ? mainMenuSelectionScale : textscale, SpriteEffects.None, 0f);

                                spriteBatch.DrawString(ScoreFont, mmText3, new Vector2(safeBounds.Left + safeBounds.Width / 2 - mmText3.Length * (18f * textscale) / 2f, safeBounds.Bottom - (256) + ScoreFont.LineSpacing * 2), Color.Yellow,
                                    0f, new Vector2(), (mainMenuCurrentSelection == 2) ? mainMenuSelectionScale : textscale, SpriteEffects.None, 0f);

                                spriteBatch.DrawString(ScoreFont, mmText4, new Vector2(safeBounds.Left + safeBounds.Width / 2 - mmText4.Length * (18f * textscale) / 2f, safeBounds.Bottom - (256) + ScoreFont.LineSpacing * 3), Color.Yellow,
                                    0f, new Vector2(), (mainMenuCurrentSelection == 3) ? mainMenuSelectionScale : textscale, SpriteEffects.None, 0f);

                                //End drawing stuff
                                spriteBatch.End();

                                #endregion

                                break;
                            }
                        case GameState.PurchaseGame:
                            {
                                #region DRAW_PURCHASE_GAME

                                //Draw menu elements here

                                if (menuTexture == null)
                                {
                                    // The purchase screen draws no background layers, only its
                                    // image over the black clear and the two choices.
                                    menuTexture = Content.Load<Texture2D>("PurchaseScreen");
                                }

                                //Begin drawing stuff
                                spriteBatch.Begin();

                                spriteBatch.Draw(menuTexture, safeBounds, Color.White);

                                //Draw stuff
                                string mmText1 = "Purchase now!";
                                string mmText2 = "Cancel";

                                spriteBatch.DrawString(ScoreFont, mmText1, new Vector2(safeBounds.Left + safeBounds.Width / 2 - mmText1.Length * (18f * textscale) / 2f, safeBounds.Bottom - (256)), Color.Yellow,
                                    0f, new Vector2(), (mainMenuCurrentSelection == 0) ? mainMenuSelectionScale : textscale, SpriteEffects.None, 0f);

                                spriteBatch.DrawString(ScoreFont, mmText2, new Vector2(safeBounds.Left + safeBounds.Width / 2 - mmText2.Length * (18f * textscale) / 2f, safeBounds.Bottom - (256) + ScoreFont.LineSpacing), Color.Yellow,
                                    0f, new Vector2(), (mainMenuCurrentSelection == 1) ? mainMenuSelectionScale : textscale, SpriteEffects.None, 0f);

                                //End drawing stuff
                                spriteBatch.End();

                                #endregion

                                break;
                            }
                        case GameState.GetControllingPlayer:
                            {
                                #region DRAW_GET_CONTROLLING_PLAYER

                                //Draw menu elements here

                                if (menuTexture == null)
                                {
                                    menuTexture = Content.Load<Texture2D>("GetControllingPlayer");
                                }

                                //Begin drawing stuff
                                spriteBatch.Begin();

                                myBackgroundLayer1.Draw(spriteBatch, bgTransitionTimer);

                                myBackgroundLayer2.Draw(spriteBatch, bgTransitionTimer);

                                myBackgroundLayer3.Draw(spriteBatch, bgTransitionTimer);

                                // The controller prompt is just the background layers under its
                                // stretched image, with no text.
                                spriteBatch.Draw(menuTexture, safeBounds, Color.White);

                                //End drawing stuff
                                spriteBatch.End();

                                #endregion

                                break;
                            }
                        case GameState.ConfirmScoreReset:
                            {
                                #region DRAW_CONFIRM_SCORE_RESET

                                //Draw menu elements here

                                if (menuTexture == null)
                                {
                                    menuTexture = Content.Load<Texture2D>("ResetScores");
                                }

                                //Begin drawing stuff
                                spriteBatch.Begin();

                                myBackgroundLayer1.Draw(spriteBatch, bgTransitionTimer);

                                myBackgroundLayer2.Draw(spriteBatch, bgTransitionTimer);

                                myBackgroundLayer3.Draw(spriteBatch, bgTransitionTimer);

                                spriteBatch.Draw(menuTexture, safeBounds, Color.White);

                                //Draw stuff
                                string mmText1 = "Yes";
                                string mmText2 = "No";

                                spriteBatch.DrawString(ScoreFont, mmText1, new Vector2(safeBounds.Left + safeBounds.Width / 2 - mmText1.Length * (18f * textscale) / 2f, safeBounds.Bottom - (256)), Color.Yellow,
                                    0f, new Vector2(), (mainMenuCurrentSelection == 0) ? mainMenuSelectionScale : textscale, SpriteEffects.None, 0f);

                                spriteBatch.DrawString(ScoreFont, mmText2, new Vector2(safeBounds.Left + safeBounds.Width / 2 - mmText2.Length * (18f * textscale) / 2f, safeBounds.Bottom - (256) + ScoreFont.LineSpacing), Color.Yellow,
                                    0f, new Vector2(), (mainMenuCurrentSelection == 1) ? mainMenuSelectionScale : textscale, SpriteEffects.None, 0f);

                                //End drawing stuff
                                spriteBatch.End();

                                #endregion

                                break;
                            }
                        case GameState.Credits:
                            {
                                #region DRAW_CREDITS
                                // With the default Deferred batch, sprites reach the device only
                                // at End, so this clear still happens before any credits text is
                                // drawn.
                                spriteBatch.Begin();
                                device.Clear(Color.Black);

                                //Draw objects
                                for (int i = 0; i < _credits.Count; i++)
                                {
                                    Color colorSelection = Color.White;

                                    // Lines that start with a hyphen are coloured yellow and all
                                    // others white; the hyphen itself is still printed.
                                    if (_credits[i].StartsWith("-"))
                                    {
                                        colorSelection = Color.Yellow;
                                    }

                                    Vector2 drawOffset = new Vector2(640, 360) * new Vector2(scaleX, scaleY);
                                    spriteBatch.DrawString(ScoreFont, _credits[i],
                                    new Vector2(drawOffset.X - (ScoreFont.MeasureString(_credits[i]).X / 2 - 2), drawOffset.Y + ((i * ScoreFont.LineSpacing) - 2 - offsetY)), colorSelection);
                                }

                                // The overlay is stretched over the scaled 1280x720 area and drawn
                                // after the text, so it covers it. When canCancelCredits is set,
                                // the same overlay is drawn a second time.
                                spriteBatch.Draw(creditsOverlayTexture, new Rectangle(0, 0, (int)(1280 * scaleX), (int)(720 * scaleY)), Color.White);

                                if (canCancelCredits)
                                {
                                    spriteBatch.Draw(creditsOverlayTexture, new Rectangle(0, 0, (int)(1280 * scaleX), (int)(720 * scaleY)), Color.White);
                                }

                                spriteBatch.End();
                                #endregion
                                break;
                            }
                        case GameState.StageSelectScreen:
                            {
                                #region STAGE SELECT

                                if (menuTexture == null)
                                {
                                    // Loading this image also sets ProgressionLoadRequested, so
                                    // the request is raised each time the texture is loaded from a
                                    // null menuTexture, not every frame.
                                    menuTexture = Content.Load<Texture2D>("StageSelectScreen");

                                    //Request load of player progression
                                    ProgressionLoadRequested = true;
                                }

                                spriteBatch.Begin();

                                myBackgroundLayer1.Draw(spriteBatch, bgTransitionTimer);

                                myBackgroundLayer2.Draw(spriteBatch, bgTransitionTimer);

                                myBackgroundLayer3.Draw(spriteBatch, bgTransitionTimer);

                                spriteBatch.Draw(menuTexture, safeBounds, Color.White);

                                // drawOffset is in layout units and is multiplied by the scale
                                // where used. lockOffset is scaled outside trial mode and added
                                // unscaled in trial mode. simplifiedOffset (62, 37) is always
                                // added unscaled. drawOffset is lowered a further 3 below, to
                                // (-25, -23).
                                Vector2 drawOffset = new Vector2(-25, -20);

                                Vector2 lockOffset = new Vector2(-23, -20);

                                Vector2 simplifiedOffset = new Vector2(62, 37);

                                Vector2 sel = new Vector2();

                                #region sel
                                // The selected stage maps onto the same grid as the cells below:
                                // three rows of five at y 172, 269 and 366, and a fourth row of
                                // four at y 458 shifted right by 96. A selectedLevel outside 0 to
                                // 18 leaves sel at (0, 0).
                                switch (selectedLevel)
                                {
                                    case 0:
                                        sel = new Vector2(191, 172);
                                        break;
                                    case 1:
                                        sel = new Vector2(382, 172);
                                        break;
                                    case 2:
                                        sel = new Vector2(574, 172);
                                        break;
                                    case 3:
                                        sel = new Vector2(767, 172);
                                        break;
                                    case 4:
                                        sel = new Vector2(964, 172);
                                        break;
                                    case 5:
                                        sel = new Vector2(191, 269);
                                        break;
                                    case 6:
                                        sel = new Vector2(382, 269);
                                        break;
                                    case 7:
                                        sel = new Vector2(574, 269);
                                        break;
                                    case 8:
                                        sel = new Vector2(767, 269);
                                        break;
                                    case 9:
                                        sel = new Vector2(964, 269);
                                        break;
                                    case 10:
                                        sel = new Vector2(191, 366);
                                        break;
                                    case 11:
                                        sel = new Vector2(382, 366);
                                        break;
                                    case 12:
                                        sel = new Vector2(574, 366);
                                        break;
                                    case 13:
                                        sel = new Vector2(767, 366);
                                        break;
                                    case 14:
                                        sel = new Vector2(964, 366);
                                        break;
                                    case 15:
                                        sel = new Vector2(287, 458);
                                        break;
                                    case 16:
                                        sel = new Vector2(478, 458);
                                        break;
                                    case 17:
                                        sel = new Vector2(670, 458);
                                        break;
                                    case 18:
                                        sel = new Vector2(863, 458);
                                        break;
                                }

                                // The selected cell's corner is scaled to the safe area, so at
                                // scale 0.9 the cell (382, 172) becomes (343.8, 154.8).
                                sel = sel * new Vector2(scaleX, scaleY);
                                #endregion

                                drawOffset.Y -= 3;
                                // startingX is 96, the shift applied to the bottom row: 191 + 96 =
                                // 287 matches the first bottom-row entry of the selection table.
                                float startingX = 4f * 24f;

                                #region Constants Per Level
                                // All 19 stage cells are visited to decide whether each one gets a
                                // lock; unlocked cells draw nothing in this loop.
                                for (int i = 0; i < 19; i++)
                                {
                                    Vector2 cellPosition = new Vector2();

                                    switch (i)
                                    {
                                        case 0:
                                            cellPosition = new Vector2(191, 172);
                                            break;
                                        case 1:
                                            cellPosition = new Vector2(382, 172);
                                            break;
                                        case 2:
                                            cellPosition = new Vector2(574, 172);
                                            break;
                                        case 3:
                                            cellPosition = new Vector2(767, 172);
                                            break;
                                        case 4:
                                            cellPosition = new Vector2(964, 172);
                                            break;
                                        case 5:
                                            cellPosition = new Vector2(191, 269);
                                            break;
                                        case 6:
                                            cellPosition = new Vector2(382, 269);
                                            break;
                                        case 7:
                                            cellPosition = new Vector2(574, 269);
                                            break;
                                        case 8:
                                            cellPosition = new Vector2(767, 269);
                                            break;
                                        case 9:
                                            cellPosition = new Vector2(964, 269);
                                            break;
                                        case 10:
                                            cellPosition = new Vector2(191, 366);
                                            break;
                                        case 11:
                                            cellPosition = new Vector2(382, 366);
                                            break;
                                        case 12:
                                            cellPosition = new Vector2(574, 366);
                                            break;
                                        case 13:
                                            cellPosition = new Vector2(767, 366);
                                            break;
                                        case 14:
                                            cellPosition = new Vector2(964, 366);
                                            break;
                                        case 15:
                                            cellPosition = new Vector2(191 + startingX, 458);
                                            break;
                                        case 16:
                                            cellPosition = new Vector2(382 + startingX, 458);
                                            break;
                                        case 17:
                                            cellPosition = new Vector2(574 + startingX, 458);
                                            break;
                                        case 18:
                                            cellPosition = new Vector2(767 + startingX, 458);
                                            break;
                                    }

                                    // Cell corners get 2 extra pixels of x before scaling; the
                                    // cursor's sel position does not.
                                    cellPosition = cellPosition + new Vector2(2, 0);
                                    cellPosition = cellPosition * new Vector2(scaleX, scaleY);

                                    if (!Guide.IsTrialMode)
                                    {
                                        // Outside trial mode, every stage whose index is greater
                                        // than CurrentLevel gets a lock. With CurrentLevel 4,
                                        // stages 0 to 4 are open and 5 to 18 are locked. A null
                                        // lockTexture draws no locks. At scale 1, cell 0 gets a
                                        // 175x123 lock at (193 - 23 + 62, 172 - 20 + 37) = (232,
                                        // 189).
                                        if (CurrentLevel < i && lockTexture != null)
                                        {
                                            spriteBatch.Draw(lockTexture, new Rectangle((int)(cellPosition.X + lockOffset.X * scaleX + simplifiedOffset.X), (int)(cellPosition.Y + lockOffset.Y * scaleY + simplifiedOffset.Y), (int)(175 * scaleX), (int)(123 * scaleY)), Color.White);
                                        }
                                    }
                                    else
                                    {
                                        bool shouldDraw = true;

                                        // In trial mode a stage is locked unless its index appears
                                        // in unlockedDemoStages, and CurrentLevel is ignored.
                                        // Duplicate entries have no extra effect, and an empty
                                        // array locks all 19 stages.
                                        for (int j = 0; j < unlockedDemoStages.Length; j++)
                                        {
                                            if (unlockedDemoStages[j] == i)
                                            {
                                                shouldDraw = false;
                                            }
                                        }

                                        if (shouldDraw)
                                        {
                                            spriteBatch.Draw(lockTexture, new Rectangle((int)(cellPosition.X + lockOffset.X + simplifiedOffset.X), (int)(cellPosition.Y + lockOffset.Y + simplifiedOffset.Y), (int)(175 * scaleX), (int)(123 * scaleY)), Color.White);
                                        }
                                    }
                                }
                                #endregion

                                // The cursor is a 190x134 frame around the selected cell. At scale
                                // 1 with stage 0 selected it sits at (191 - 25 + 62 - 3, 172 - 23
                                // + 37 - 3) = (225, 183). That is 7 pixels left of and 6 above
                                // that cell's lock, and 15 pixels wider and 11 taller, so it
                                // encloses the lock.
                                spriteBatch.Draw(cursorTexture, new Rectangle((int)(sel.X + drawOffset.X * scaleX + simplifiedOffset.X + -3 * scaleX), (int)(sel.Y + drawOffset.Y * scaleY + simplifiedOffset.Y + -3 * scaleY), (int)(190 * scaleX), (int)(134 * scaleY)), Color.White);

                                spriteBatch.End();
                                #endregion

                                break;
                            }
                        case GameState.ExtrasScreen:
                            {
                                #region DRAW_EXTRAS_SCREEN

                                //Draw menu elements here

                                if (menuTexture == null)
                                {
                                    menuTexture = Content.Load<Texture2D>("ExtrasScreen");
                                }

                                //Begin drawing stuff
                                spriteBatch.Begin();

                                //Clear screen
                                spriteBatch.GraphicsDevice.Clear(Color.White);

                                // The extras screen clears to white instead of drawing background
                                // layers, then stretches its image across the safe area.
                                spriteBatch.Draw(menuTexture, safeBounds, Color.White);

                                //End drawing stuff
                                spriteBatch.End();

                                #endregion

                                break;
                            }
                    }

                    //Check if loading game elements
                    if (isLoading)
                    {
                        //Determine how many dots
                        string loadingDots = "";

                        //Compute dots
                        switch ((int)Math.Ceiling(loadingTicks))
                        {
                            // The number of dots comes from loadingTicks rounded up: 0 gives one
                            // dot, 0.3 rounds to 1 and gives two, and 2.5 rounds to 3 and gives
                            // four. Values above 3, or of -1 and below, match no case and leave
                            // plain "Loading". The text sits 250 pixels left of the safe right
                            // edge and 50 above its bottom.
                            case 0:
                                loadingDots = ".";
                                break;
                            case 1:
                                loadingDots = "..";
                                break;
                            case 2:
                                loadingDots = "...";
                                break;
                            case 3:
                                loadingDots = "....";
                                break;
                        }

                        //Start Draw
                        spriteBatch.Begin();

                        //Draw stuff
                        spriteBatch.DrawString(ScoreFont, string.Format("Loading{0}", loadingDots), new Vector2(safeBounds.Right - 250, safeBounds.Bottom - 50), Color.Yellow);

                        //End drawing stuff
                        spriteBatch.End();
                    }

                    //If in tutorial mode for first level, overlay screen
                    if (baseTutorialOpen)
                    {
                        //Clear screen
                        graphics.GraphicsDevice.Clear(Color.Black);

                        //Start Draw
                        spriteBatch.Begin();

                        //Draw tutorial
                        spriteBatch.Draw(baseTutorial, new Vector2(640, 360), new Rectangle(0, 0, 512, 512), Color.White, 0, new Vector2(256, 256), 1, SpriteEffects.None, 0f);

                        //End drawing stuff
                        spriteBatch.End();
                    }

                    //Check if player is trying to play a locked stage in demo mode
                    if (cannotPurchaseTimer > 0f)
                    {
                        //Start Draw
                        spriteBatch.Begin();

                        // While cannotPurchaseTimer is positive, the top-left 420x250 region of
                        // the notice texture is drawn centred on the viewport, not the safe area.
                        // This comes after the tutorial step, which clears the backbuffer to black
                        // and draws its 512x512 panel centred at (640, 360). The notice therefore
                        // stays visible during the tutorial, while the loading text and state
                        // drawing are wiped.
                        spriteBatch.Draw(CannotPurchaseTexture, new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height / 2), new Rectangle(0, 0, 420, 250), Color.White, 0, new Vector2(210, 125), 1, SpriteEffects.None, 0f);

                        //End drawing stuff
                        spriteBatch.End();
                    }
                }
            }
            else
            {
                #region MAINTIAN DRAWING DISCONNECTED UI
                //Drawing while controler is disconnected

                if (disconnectDetected)
                {
                    // During a disconnect, the player health and special bars are switched off
                    // through their mActive flags. The two-line message starts one line below a
                    // point 256 pixels above the safe bottom and uses the same per-character
                    // centring estimate as the menus.
                    playerHealthbar.mActive = false;
                    playerSpecialbar.mActive = false;

                    string subtext1 = "The controller is disconnected!";
                    string subtext2 = "Reconnect to continue.";

                    //Start Draw
                    spriteBatch.Begin();

                    spriteBatch.DrawString(ScoreFont, subtext1, new Vector2(safeBounds.Left + safeBounds.Width / 2 - subtext1.Length * (18f * textscale) / 2f, safeBounds.Bottom - (256) + ScoreFont.LineSpacing), Color.Yellow,
                    0f, new Vector2(), textscale, SpriteEffects.None, 0f);

                    spriteBatch.DrawString(ScoreFont, subtext2, new Vector2(safeBounds.Left + safeBounds.Width / 2 - subtext2.Length * (18f * textscale) / 2f, safeBounds.Bottom - (256) + ScoreFont.LineSpacing * 2), Color.Yellow,
                    0f, new Vector2(), textscale, SpriteEffects.None, 0f);

                    //End drawing stuff
                    spriteBatch.End();
                }
                #endregion
            }

            // An inactive window also switches both bars off and adds a Paused caption two line
            // spacings above the safe bottom, drawn over whatever the state or disconnect pass
            // produced. This runs on every path except the splash screen's early return.
            if (!IsActive)
            {
                #region MAINTAIN DRAWING UNFOCUSED UI

                playerHealthbar.mActive = false;
                playerSpecialbar.mActive = false;

                string subtext1 = "Paused";

                //Start Draw
                spriteBatch.Begin();

                spriteBatch.DrawString(ScoreFont, subtext1, new Vector2(safeBounds.Left + safeBounds.Width / 2 - subtext1.Length * (18f * textscale) / 2f, safeBounds.Bottom - ScoreFont.LineSpacing * 2), Color.Yellow,
                0f, new Vector2(), textscale, SpriteEffects.None, 0f);

                //End drawing stuff
                spriteBatch.End();

                #endregion
            }

            // base.Draw lets the framework draw its registered drawable components after this
            // frame's own content.
            base.Draw(gameTime);
        }
    }
}
