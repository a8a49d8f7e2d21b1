/*
 * Reads four gamepad and four keyboard snapshots on each call and turns the controlling player's
 * input into game-state changes, ship movement, firing, hit handling and menu navigation.
 * Edge-triggered actions compare the current* arrays with the last* arrays. The last* arrays are
 * replaced by the current ones only at the very end of Controls, so any early return keeps the
 * older frame as the reference. A disconnected controlling pad stops all processing. Otherwise a
 * switch on CurrentGameState runs once for each entry in players, and any state it sets is acted
 * on during the next call.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

using System.Threading;
using System.Xml.Serialization;


namespace RocketXNA
{
    public partial class RocketXNA : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Takes the frame's GameTime and an elapsed value. elapsed scales the normal-fire timer,
        /// the win-game cash tick, high-score scrolling and the story and shop updates. Most other
        /// counters here change by fixed steps per call, so how fast they run depends on how often
        /// Controls is called.
        /// </summary>
        private void Controls(GameTime gameTime, float elapsed)
        {
            // Both turn flags start false on every call and only the Play movement code sets them,
            // so they read false in every other state. When both directions are held, both flags
            // end up true.
            shipTurningLeft = false;
            shipTurningRight = false;
            // A new array of four pad snapshots is built on each call, indexed by (int)PlayerIndex
            // from 0 to 3. The cast (int)controllingPlayer[0] selects the active pad everywhere
            // below.
            currentGamePadState = new GamePadState[] {
                GamePad.GetState(PlayerIndex.One),	    // player 1
                GamePad.GetState(PlayerIndex.Two),	    // player 2
                GamePad.GetState(PlayerIndex.Three),    // player 3
                GamePad.GetState(PlayerIndex.Four)	    // player 4
            };

            // On the first call there is no previous frame. Using the current snapshot as the
            // previous one means no edge test can pass on that call, because each one needs "down
            // now" and "up before", and those cannot both hold on identical snapshots.
            if (lastGamePadState == null)
                lastGamePadState = currentGamePadState;

            // Keyboard.GetState is queried with each PlayerIndex, so the keyboard array lines up
            // index for index with the pad array and the same controllingPlayer index selects
            // both.
            currentKeyboardState = new KeyboardState[] {
                Keyboard.GetState(PlayerIndex.One),	    // player 1 keyboard
                Keyboard.GetState(PlayerIndex.Two),	    // player 2
                Keyboard.GetState(PlayerIndex.Three),    // player 3
                Keyboard.GetState(PlayerIndex.Four)	    // player 4
            };

            if (lastKeyboardState == null)
                lastKeyboardState = currentKeyboardState;

            // Recomputed from scratch on every call. Only the three-part test below can set it.
            disconnectDetected = false;

            // On the controller-selection and splash screens a missing pad is ignored, so those
            // screens keep running whatever is plugged in. In all other states only the
            // controlling pad is tested.
            if ((CurrentGameState != GameState.GetControllingPlayer) &&
                (CurrentGameState != GameState.SplashScreen) &&
                (!currentGamePadState[(int)controllingPlayer[0]].IsConnected))
            {
                disconnectDetected = true;
            }

            // Controller_Counter is a vibration countdown that drops by 0.05 per call. A value of
            // 1.0 keeps the motors running for 20 calls, at the levels held in Controller_LeftAmt
            // and Controller_RightAmt.
            if (!disconnectDetected)        // no controller disconnect
            {
                if (Controller_Counter > 0)
                {
                    Controller_Counter -= 0.05f;
                    // Vibration is applied again on every call while the counter is positive, but
                    // only when rumbleON is set. The stop call below does not check rumbleON, so a
                    // running effect is still cleared once the counter has run out.
                    if (currentGamePadState[(int)controllingPlayer[0]].IsConnected && rumbleON)
                        GamePad.SetVibration(controllingPlayer[0], Controller_LeftAmt, Controller_RightAmt);
                }
                else if (currentGamePadState[(int)controllingPlayer[0]].IsConnected)
                    GamePad.SetVibration(controllingPlayer[0], 0, 0);
            }
            else // no controller connected
            {
                // Returning here skips both the state switch and the copy into lastGamePadState
                // and lastKeyboardState at the end. When the pad comes back, the frame before the
                // disconnect is still the edge reference.
                return;
            }

            // While baseTutorialOpen is set, the whole state switch is skipped. The only input
            // handled then is the A press near the end that closes the tutorial.
            // disconnectDetected is always false here because of the return above.
            if (!(disconnectDetected) && !baseTutorialOpen)
            {

                // Menu bounds fall back to zero on every call. Each menu state that wraps its
                // selection sets its own range before using it.
                minChoice = 0;
                maxChoice = 0;
                // The state switch sits inside this loop, so each case runs once per entry in
                // players within a single call. Every case reads the controlling player's pad and
                // keyboard, not a per-player device.
                foreach (Player p in players)
                {
                    switch (CurrentGameState)
                    {
                        #region Play
                        // For each player, in order: pause and quit keys, per-call decay of
                        // timers, horizontal movement, firing, position clamping and transform
                        // rebuild, bullet hits, level-completion checks, the countdown clock, and
                        // then death or game-over handling.
                        case GameState.Play:
                            {
                                // An edge test: the button must be down now and up in the previous
                                // snapshot. Holding Back or Escape therefore opens the
                                // confirmation once rather than on every call.
                                if ((currentGamePadState[(int)controllingPlayer[0]].Buttons.Back == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].Buttons.Back == ButtonState.Released) ||
                                    (currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Escape) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.Escape) == true))
                                {
                                    // If Start or P is also newly pressed in this call, the pause
                                    // test below runs afterwards and replaces AreYouSure with
                                    // Paused.
                                    CurrentGameState = GameState.AreYouSure;
                                }

                                if ((currentGamePadState[(int)controllingPlayer[0]].Buttons.Start == ButtonState.Pressed &&
                                   lastGamePadState[(int)controllingPlayer[0]].Buttons.Start == ButtonState.Released) ||
                                    (currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.P) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.P) == true))
                                {
                                    if (sfxON)
                                        Sounds.PlaySound("Pause");
                                    // The pause sound plays only when sound effects are on. The
                                    // state change happens either way.
                                    CurrentGameState = GameState.Paused;
                                }

                                // okToFire becomes true only once pad A is seen released during
                                // play. Every menu state clears it, so the pad A press that
                                // confirmed a menu cannot also fire a shot until it is let go.
                                // Keyboard A never sets it.
                                if (currentGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Released)
                                {
                                    okToFire = true;
                                }

                                // Each timer drops by a fixed step per call rather than by
                                // elapsed. A damageTimer of 0.2, as set on a hit below, runs out
                                // after about two calls.
                                if (p.damageTimer > 0)
                                    p.damageTimer -= 0.1f;

                                // weaponHeat uses the same fixed 0.1 step per call. Nothing in
                                // this method raises weaponHeat.
                                if (p.weaponHeat > 0)
                                    p.weaponHeat -= 0.1f;

                                // BoostSpeed decays by 0.001 per call and is floored at zero, so a
                                // boost of 0.05 lasts about 50 calls. While it is positive it
                                // raises the per-press thrust, the friction step and the speed
                                // clamp below.
                                if (p.BoostSpeed > 0)
                                    p.BoostSpeed -= 0.001f;
                                else
                                    p.BoostSpeed = 0;

                                // Scrolling levels get vertical scroll-speed control and a 0.75
                                // factor on horizontal motion. Other level types use the same
                                // friction, thrust and clamp but move at the full MoveSpeed.
                                if ((currentLevelType == levelType.Scrolling))
                                {
                                    #region SCROLLING CONTROLS

                                    // Scroll speed can only change once Checkpoint_Counter is at
                                    // or below zero. It is set to 5 when a player dies on a
                                    // scrolling level, so speed control is held off while it stays
                                    // positive.
                                    if (Checkpoint_Counter <= 0)
                                    {
                                        if (currentGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y < 0 ||
                                            currentGamePadState[(int)controllingPlayer[0]].DPad.Down == ButtonState.Pressed ||
                                            currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Down) == true)
                                        {
                                            // Each call with down held lowers the speed by 0.1,
                                            // and each call with up held raises it by 0.1. Holding
                                            // both cancels out. No limit is applied to
                                            // currentScrollSpeed in this method.
                                            currentScrollSpeed -= .1f;
                                        }

                                        if (currentGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y > 0 ||
                                            currentGamePadState[(int)controllingPlayer[0]].DPad.Up == ButtonState.Pressed ||
                                            currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Up) == true)
                                        {
                                            currentScrollSpeed += .1f;
                                        }
                                    }

                                    // Friction: with a boost active the ship sheds 0.3 per call
                                    // toward zero, otherwise 0.1. Example without boost: a
                                    // MoveSpeed of 0.25 loses 0.1 to reach 0.15, then the fine
                                    // step below takes it to 0.14.
                                    if (p.BoostSpeed > 0)
                                    {
                                        if (p.MoveSpeed < 0)
                                        {
                                            p.MoveSpeed += 0.3f;
                                        }
                                        if (p.MoveSpeed > 0)
                                        {
                                            p.MoveSpeed -= .3f;
                                        }
                                    }
                                    else
                                    {
                                        if (p.MoveSpeed < 0)
                                        {
                                            p.MoveSpeed += 0.1f;
                                        }
                                        if (p.MoveSpeed > 0)
                                        {
                                            p.MoveSpeed -= .1f;
                                        }
                                    }

                                    // Inside the band from -0.3 to 0.3, an extra 0.01 is taken off
                                    // the magnitude after the main friction step.
                                    if (p.MoveSpeed < +.3f && p.MoveSpeed > -.3f)
                                    {
                                        if (p.MoveSpeed < 0)
                                        {
                                            p.MoveSpeed += 0.01f;
                                        }
                                        if (p.MoveSpeed > 0)
                                        {
                                            p.MoveSpeed -= 0.01f;
                                        }

                                    }

                                    // Thrust of 0.3 plus the current boost is added after
                                    // friction. Holding a direction therefore outweighs the 0.1
                                    // friction, and with no boost the ship speeds up by a net 0.2
                                    // per call. Pressing both directions sets both turn flags and
                                    // the two thrusts cancel.
                                    if (currentGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.X < 0 ||
                                        currentGamePadState[(int)controllingPlayer[0]].DPad.Left == ButtonState.Pressed ||
                                        currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Left) == true)
                                    {
                                        shipTurningLeft = true;
                                        // The boost is added to the thrust itself as well as to
                                        // the clamp, so a boost of 0.2 makes each held call push
                                        // by 0.5.
                                        p.MoveSpeed -= .3f + p.BoostSpeed;
                                    }

                                    if (currentGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.X > 0 ||
                                        currentGamePadState[(int)controllingPlayer[0]].DPad.Right == ButtonState.Pressed ||
                                        currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Right) == true)
                                    {
                                        shipTurningRight = true;
                                        p.MoveSpeed += .3f + p.BoostSpeed;
                                    }

                                    // The clamp range widens with boost. With MaxSpeed 4 and
                                    // BoostSpeed 0.5, speed stays between -4.5 and 4.5. MoveSpeed
                                    // carries over between calls, so this bound is what stops held
                                    // thrust from growing without limit.
                                    p.MoveSpeed = MathHelper.Clamp(p.MoveSpeed, -(p.MaxSpeed + p.BoostSpeed), p.MaxSpeed + p.BoostSpeed);

                                    // Inside this branch the level type is always Scrolling, so
                                    // mod is 0.75. A MoveSpeed of 4 moves the ship 3 units on this
                                    // call.
                                    float mod = (currentLevelType == levelType.Scrolling) ? (0.75f) : (1);

                                    p.Position.X += p.MoveSpeed * mod;

                                    #endregion
                                }
                                else
                                {
                                    // Same friction, thrust and clamp as the scrolling branch,
                                    // without scroll-speed control and without the 0.75 factor.
                                    if (p.BoostSpeed > 0)
                                    {
                                        if (p.MoveSpeed < 0)
                                        {
                                            p.MoveSpeed += 0.3f;
                                        }
                                        if (p.MoveSpeed > 0)
                                        {
                                            p.MoveSpeed -= .3f;
                                        }
                                    }
                                    else
                                    {
                                        if (p.MoveSpeed < 0)
                                        {
                                            p.MoveSpeed += 0.1f;
                                        }
                                        if (p.MoveSpeed > 0)
                                        {
                                            p.MoveSpeed -= .1f;
                                        }
                                    }

                                    if (p.MoveSpeed < +.3f && p.MoveSpeed > -.3f)
                                    {
                                        if (p.MoveSpeed < 0)
                                        {
                                            p.MoveSpeed += 0.01f;
                                        }
                                        if (p.MoveSpeed > 0)
                                        {
                                            p.MoveSpeed -= 0.01f;
                                        }

                                    }

                                    if (currentGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.X < 0 ||
                                        currentGamePadState[(int)controllingPlayer[0]].DPad.Left == ButtonState.Pressed ||
                                        currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Left) == true)
                                    {
                                        shipTurningLeft = true;
                                        p.MoveSpeed -= .3f + p.BoostSpeed;
                                    }

                                    if (currentGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.X > 0 ||
                                        currentGamePadState[(int)controllingPlayer[0]].DPad.Right == ButtonState.Pressed ||
                                        currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Right) == true)
                                    {
                                        shipTurningRight = true;
                                        p.MoveSpeed += .3f + p.BoostSpeed;
                                    }

                                    // The same boost-widened clamp as the scrolling branch. With
                                    // BoostSpeed 0 the range is just plus or minus MaxSpeed.
                                    p.MoveSpeed = MathHelper.Clamp(p.MoveSpeed, -(p.MaxSpeed + p.BoostSpeed), p.MaxSpeed + p.BoostSpeed);

                                    // Both branches add MoveSpeed unscaled. Only the scrolling
                                    // branch above applies the 0.75 factor.
                                    if (currentLevelType == levelType.Scrolling)
                                    {
                                        p.Position.X += p.MoveSpeed;
                                    }
                                    else
                                    {
                                        p.Position.X += p.MoveSpeed;
                                    }

                                }

                                // All firing is suppressed while Checkpoint_Counter is positive.
                                // On a scrolling level that covers the period after a death, when
                                // the counter is set to 5.
                                if (Checkpoint_Counter <= 0)
                                {
                                    #region weapons
                                    // Normal fire sets fireRate to 3 and scales it by elapsed, so
                                    // timeSinceLastNormalFire reaches 1 once elapsed values sum to
                                    // about 0.34. The timer advances only while okToFire is true.
                                    if (okToFire)
                                    {

                                        fireRate = 3;
                                        p.timeSinceLastNormalFire += fireRate * elapsed;

                                        // Pad A or keyboard A held requests a shot. A bullet is
                                        // actually added when the previous pad snapshot had A up,
                                        // or when the timer has reached 1. A fresh pad tap fires
                                        // at once, while holding fires at the timer's rate.
                                        if (currentGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Pressed || currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.A) == true)
                                        {
                                            // The bullet is built before the rate check and is
                                            // simply dropped when no shot is taken on this call.
                                            Bullet bullet = new Bullet(0, Bullet.bullet_owner.player);
                                            // Only the pad's previous A state decides
                                            // semiAutomatic. The keyboard's previous state is not
                                            // consulted.
                                            bool semiAutomatic = (lastGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Released) ? true : false;

                                            if (semiAutomatic || (p.timeSinceLastNormalFire >= 1))
                                            {
                                                // The bullet starts at the ship's position as moved
                                                // on this call, before the safeBounds clamp further
                                                // down.
                                                bullet.Position = p.Position;
                                                if (currentLevelType == levelType.Scrolling)
                                                {
                                                    // On scrolling levels bullets are set to half scale.
                                                    // Other level types keep whatever Scale the Bullet
                                                    // constructor gave.
                                                    bullet.Scale = 0.5f;
                                                }
                                                bullets.Add(bullet);
                                                // The timer is reset to zero rather than having 1
                                                // subtracted, so any surplus is lost: a timer at 1.2
                                                // restarts from 0.
                                                p.timeSinceLastNormalFire = 0;

                                                if (sfxON)
                                                    Sounds.PlaySound(bullet.Fire_SoundEffectName);

                                                //Increment Shots Fired
                                                p.shotsFired++;
                                                // Both counters rise together on every shot here.
                                                // This method only ever resets them, on the win and
                                                // lose screens.
                                                p.shotsMissed++;
                                            }
                                        }
                                    }
                                    // Special weapon, fired with B. A currentWeapon of -1 means
                                    // none. Any other value takes a fire rate that is added once
                                    // per call, without elapsed. Example: weapon 1 adds 0.09, so
                                    // 12 calls pass before the timer reaches 1 (11 × 0.09 = 0.99).
                                    // Weapon 0, at 1, can fire on every call.
                                    if (p.currentWeapon != -1)
                                    {
                                        // Weapon numbers not listed leave fireRate unchanged. That
                                        // is 3 if the normal-fire block above ran on this call,
                                        // otherwise whatever value was last assigned.
                                        switch (p.currentWeapon)
                                        {
                                            case 0: fireRate = 1; break;
                                            case 1: fireRate = .09f; break;
                                            // Weapons 2 and 3 need about 34 calls between shots
                                            // (0.03 × 34 = 1.02), weapon 4 about 25 to 26, and
                                            // weapon 14 needs 15 calls (0.07 × 15 = 1.05).
                                            case 2: fireRate = .03f; break;
                                            case 3: fireRate = .03f; break;
                                            case 4: fireRate = .04f; break;
                                            case 14: fireRate = 0.07f; break;
                                        }
                                        // Unlike the normal timer, this one climbs on every call
                                        // whether or not B is held. After a gap in firing, the
                                        // first shot is available at once.
                                        p.timeSinceLastSpecialFire += fireRate;
                                        if (currentGamePadState[(int)controllingPlayer[0]].Buttons.B == ButtonState.Pressed || currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.B) == true)
                                        {
                                            if (p.timeSinceLastSpecialFire >= 1)
                                            {
                                                // The weapon number is cast to byte for the Bullet
                                                // constructor. The resulting bullet supplies the
                                                // energyNeeded, automaticFire and sound name used
                                                // below.
                                                Bullet bullet = new Bullet((byte)p.currentWeapon, Bullet.bullet_owner.player);

                                                // A shot needs enough stored energy. With a reserve
                                                // of 10 and energyNeeded of 4, two shots fit and
                                                // leave 2, and the third press plays the jam sound
                                                // instead.
                                                if (p.weaponEnergyReserve >= bullet.energyNeeded)
                                                {
                                                    bool semiAutomatic = (lastGamePadState[(int)controllingPlayer[0]].Buttons.B == ButtonState.Released) ? true : false;
                                                    // Automatic weapons fire each time the timer reaches
                                                    // 1 while B is held. Other weapons need a fresh pad
                                                    // B press. The timer is zeroed only on an actual
                                                    // shot, so a non-automatic weapon fires as soon as B
                                                    // is newly pressed once its timer is full.
                                                    if (bullet.automaticFire || (semiAutomatic))
                                                    {
                                                        bullet.Position = p.Position;
                                                        if (currentLevelType == levelType.Scrolling)
                                                        {
                                                            bullet.Scale = 0.5f;
                                                        }
                                                        // Special bullets join the same bullets list as
                                                        // normal shots, with player ownership, so the
                                                        // enemy-bullet loop below ignores them.
                                                        bullets.Add(bullet);

                                                        // Energy is spent only when a bullet is added, never
                                                        // on a jam or on a call blocked by the rate timer.
                                                        p.timeSinceLastSpecialFire = 0;
                                                        p.weaponEnergyReserve -= bullet.energyNeeded;
                                                        if (sfxON)
                                                            Sounds.PlaySound(bullet.Fire_SoundEffectName);

                                                        //Increment Shots Fired
                                                        p.shotsFired++;
                                                        p.shotsMissed++;
                                                    }
                                                }
                                                else
                                                {
                                                    // The timer is not reset on a jam. With too little
                                                    // energy, this sound plays on every call B is held
                                                    // once the rate timer is full.
                                                    if (sfxON)
                                                        Sounds.PlaySound("weaponJam");
                                                }
                                            }
                                        }
                                    }
                                    else if (currentGamePadState[(int)controllingPlayer[0]].Buttons.B == ButtonState.Pressed)
                                    {
                                        // With no special weapon, holding pad B plays the jam
                                        // sound on each call it is held. Keyboard B is not checked
                                        // on this path.
                                        if (sfxON)
                                            Sounds.PlaySound("weaponJam");
                                    }
                                    #endregion
                                }

                                // Keeps the sprite's centre at least half a texture width inside
                                // safeBounds. Example: Left 64, Right 1216 and a texture 64 wide
                                // give X limits of 96 and 1184. Width / 2 is integer division, so
                                // a width of 65 counts as 32.
                                p.Position.X = MathHelper.Clamp(p.Position.X, safeBounds.Left + sprites[p.SpriteRef].texture.Width / 2, safeBounds.Right - sprites[p.SpriteRef].texture.Width / 2);

                                // Built from the clamped position so that collisions use the same
                                // place the ship is drawn. XNA multiplies row vectors left to
                                // right, so the origin shift comes first, then scale, rotation
                                // about the origin, and finally the move to Position.
                                p.transform =
                                    Matrix.CreateTranslation(new Vector3(-sprites[p.SpriteRef].origin, 0.0f)) *
                                    Matrix.CreateScale(p.Scale) *
                                    Matrix.CreateRotationZ(p.Rotation) *
                                    Matrix.CreateTranslation(new Vector3(p.Position, 0.0f));

                                // The player's rectangle comes from the full texture bounds passed
                                // through the transform. It serves as the cheap first test ahead
                                // of the per-pixel checks below.
                                p.rect = CalculateBoundingRectangle(
                                new Rectangle(0,
                                0,
                                sprites[p.SpriteRef].texture.Width,
                                sprites[p.SpriteRef].texture.Height),
                                p.transform);
                                #region Shields
                                // Shield level maps to the percentage of incoming damage removed:
                                // 0 for level 0, then 50, 60 or 70 for levels 1 to 3, and 0 for
                                // any other value.
                                float shieldProtection;
                                switch (p.currentShield)
                                {
                                    case 0:
                                        shieldProtection = 0;
                                        break;
                                    case 1:
                                        shieldProtection = 50;
                                        break;
                                    case 2:
                                        shieldProtection = 60;
                                        break;
                                    case 3:
                                        shieldProtection = 70;
                                        break;
                                    default:
                                        shieldProtection = 0;
                                        break;
                                }
                                #endregion

                                #region Collide with bullets
                                // collision with player
                                for (int j = 0; j < bullets.Count; j++)
                                {
                                    #region player takes possible damage from bullets
                                    // Only enemy-owned bullets can hurt the player. The player's
                                    // own shots pass through this loop untouched.
                                    if (bullets[j].bulletOwner == Bullet.bullet_owner.enemy)
                                    {
                                        // The rectangle overlap is only a broad check. A hit also
                                        // needs either the bomb test or overlapping opaque pixels,
                                        // which IntersectPixels checks using both sprites'
                                        // transforms and texture data.
                                        if (bullets[j].rect.Intersects(p.rect))
                                        {
                                            bool collisionOccurred = false;

                                            if (bullets[j].isBomb)
                                            {
                                                // Bombs are judged by bombCollision instead of the
                                                // pixel test. Whatever it returns decides whether
                                                // damage applies.
                                                collisionOccurred = bombCollision(bullets[j]);

                                            }
                                            else if (IntersectPixels(bullets[j].transform, sprites[bullets[j].SpriteRef].texture.Width, sprites[bullets[j].SpriteRef].texture.Height, sprites[bullets[j].SpriteRef].textureData,
                                            p.transform, sprites[p.SpriteRef].texture.Width, sprites[p.SpriteRef].texture.Height, sprites[p.SpriteRef].textureData))
                                            {
                                                collisionOccurred = true;
                                            }
                                            if (collisionOccurred)
                                            {
                                                // Damage is reduced by the shield percentage.
                                                // Example: Strength 20 with shield level 1 (50)
                                                // gives 20 - 10 = 10, and shield level 3 (70) gives
                                                // 6. The damage > 0 test skips DecreaseShields for
                                                // zero-strength bullets.
                                                float damage = bullets[j].Strength - (bullets[j].Strength * (shieldProtection / 100.0f));
                                                if (damage > 0)
                                                {
                                                    p.DecreaseShields(damage);
                                                }

                                                // Bombs stay in the list and only get an impact
                                                // effect at the player's position. Ordinary bullets
                                                // get the effect at the bullet's position and are
                                                // removed.
                                                if (bullets[j].isBomb)
                                                {
                                                    // the bomb already blows up when it reaches the ground so don't blow it up again.
                                                    ExplosionParticleSystem explosion = new ExplosionParticleSystem(p.Position, ExplosionParticleSystem.particleSystemType.impact_small);
                                                    particleSystems.Add(explosion);

                                                }
                                                else
                                                {
                                                    ExplosionParticleSystem hit = new ExplosionParticleSystem(bullets[j].Position, ExplosionParticleSystem.particleSystemType.impact_small);
                                                    particleSystems.Add(hit);
                                                    bullets.RemoveAt(j);
                                                    // Stepping j back after RemoveAt means the bullet
                                                    // that slid into index j is checked on the next pass
                                                    // instead of being skipped.
                                                    j--;
                                                }

                                                // Rumble is requested only when the controlling pad
                                                // is connected. This uses a fresh GetState call
                                                // rather than this call's snapshot.
                                                if (GamePad.GetState(controllingPlayer[0]).IsConnected)
                                                    RumbleController(0.6f, 0.7f, 1.0f);

                                                // Set to 0.2 on every hit and reduced by 0.1 per
                                                // call at the top of this case, so it stays positive
                                                // for about two calls after the latest hit.
                                                p.damageTimer = 0.2f;

                                                if (sfxON)
                                                    Sounds.PlaySound(p.Impact_SoundEffectName);

                                            }
                                        }
                                    }
                                    #endregion
                                }
                                #endregion

                                #region level status
                                // Decides whether the current level is finished. When it is,
                                // isLoading and loadNextLevel are both set and this method does
                                // nothing more with them.
                                switch (currentLevelType)
                                {
                                    #region Stationary levels
                                    case levelType.Stationary:
                                        {

                                            // A stationary stage is finished when every planned
                                            // enemy has been added and killed and particleSystems
                                            // is empty, including any impact effects added just
                                            // above. If there is no story, or the story is done,
                                            // the level is marked for loading. In trial mode it is
                                            // marked regardless of the story.
                                            if ((numberOfenemiesAdded == numberOfenemiesThisStage) &&
                                                (numberOfenemiesKilled == numberOfenemiesThisStage) &&
                                                (particleSystems.Count == 0))
                                            {

                                                if ((curStory == null) || ((curStory != null) && (curStory.done)))
                                                {
                                                    isLoading = true;
                                                    loadNextLevel = true;
                                                }
                                                if (Guide.IsTrialMode == true)
                                                {
                                                    isLoading = true;
                                                    loadNextLevel = true;
                                                }

                                            }
                                        }
                                        break;
                                    #endregion
                                    #region Scrolling Levels
                                    case levelType.Scrolling:
                                        {
                                            // Block collisions are checked only after the
                                            // scrolling blocks have been loaded. The flag is
                                            // cleared on death below, which pauses these checks.
                                            if (scrollingBlocksLoaded)
                                            {
                                                foreach (Block b in blocks)
                                                {
                                                    // Each block is first tested as a 32 × 32 rectangle
                                                    // at its position, then by pixels. Touching a block
                                                    // sets Health to 0, which the Game Over block below
                                                    // handles on this same call. The break stops
                                                    // checking further blocks.
                                                    Rectangle bRect = new Rectangle((int)b.position.X, (int)b.position.Y, 32, 32);

                                                    if (bRect.Intersects(p.rect))
                                                    {
                                                        // The block transform has no scale and a zero
                                                        // rotation, so it is just the origin shift followed
                                                        // by the move to the block's position.
                                                        Matrix blockTransform = Matrix.CreateTranslation(new Vector3(-sprites[b.spriteRef].origin, 0.0f)) *
                                                        Matrix.CreateRotationZ(0) *
                                                        Matrix.CreateTranslation(new Vector3(b.position, 0.0f));

                                                        if (IntersectPixels(blockTransform, sprites[b.spriteRef].texture.Width, sprites[b.spriteRef].texture.Height, sprites[b.spriteRef].textureData,
                                                            p.transform, sprites[p.SpriteRef].texture.Width, sprites[p.SpriteRef].texture.Height, sprites[p.SpriteRef].textureData))
                                                        {
                                                            p.Health = 0;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                            // The level ends when the scroll position has passed
                                            // every row, at 32 units each, plus one safe-area
                                            // height. Example: 100 rows and a safe height of 720
                                            // end at 3200 + 720 = 3920.
                                            if (currentYPosition >= (levelData.Count * 32) + safeBounds.Height)
                                            {
                                                if (((curStory == null) || ((curStory != null) && (curStory.done))))
                                                {

                                                    isLoading = true;
                                                    // Unlike the stationary case, the trial check below
                                                    // is an else, so it only matters while a story is
                                                    // still running.
                                                    loadNextLevel = true;
                                                }
                                                else if ((Guide.IsTrialMode == true))
                                                {
                                                    // In trial mode the level still ends even though a
                                                    // story is running and not done.
                                                    isLoading = true;
                                                    loadNextLevel = true;
                                                }
                                            }
                                        }
                                        break;
                                    #endregion
                                    #region Scrolling boss levels
                                    case levelType.ScrollingBossStage:
                                        {
                                            // Boss stages end on the same enemy and particle test
                                            // as stationary stages but have no trial-mode
                                            // override, so an unfinished story keeps the stage
                                            // going.
                                            if ((numberOfenemiesAdded == numberOfenemiesThisStage) &&
                                                (numberOfenemiesKilled == numberOfenemiesThisStage) &&
                                                (particleSystems.Count == 0))
                                            {

                                                if ((curStory == null) || ((curStory != null) && (curStory.done)))
                                                {
                                                    isLoading = true;
                                                    loadNextLevel = true;
                                                }
                                            }
                                        }
                                        break;
                                    #endregion

                                }
                                #endregion

                                #region Timer
                                // When a countdown clock has run out, the clock is reloaded with
                                // this level's minutes and seconds, kept counting down and
                                // unpaused, and the player is killed. The Game Over block below
                                // then takes a life on this same call.
                                if ((gameClock.Countdown) && (gameClock.Milliseconds <= 0))
                                {
                                    gameClock.Reset = true;
                                    gameClock.Seconds = CurrentLevelSeconds;
                                    gameClock.Minutes = CurrentLevelMinutes;
                                    gameClock.Countdown = true;
                                    gameClock.paused = false;

                                    // kill the player. you ran out of time
                                    p.Health = 0;

                                }
                                #endregion

                                #region Game Over
                                // Health at or below zero from any source on this call (bullets,
                                // blocks or the clock) is handled here: an explosion at the ship,
                                // a longer rumble, one life taken and ResetPlayer called.
                                if (p.Health <= 0)
                                {
                                    ExplosionParticleSystem explosion = new ExplosionParticleSystem(p.Position, ExplosionParticleSystem.particleSystemType.small_cluster);
                                    // The explosion goes into particleSystems. The stationary and
                                    // boss completion tests need that list to be empty, so a death
                                    // can delay a stage ending until the effect is removed.
                                    particleSystems.Add(explosion);

                                    if (GamePad.GetState(controllingPlayer[0]).IsConnected)
                                        RumbleController(0.8f, 0.6f, 4.0f);

                                    if (currentLevelType == levelType.Scrolling)
                                    {
                                        // On scrolling levels the counter of 5 holds off scroll
                                        // control and firing while it stays positive. The view
                                        // moves back toward the last checkpoint: currentYPosition
                                        // = |last_Checkpoint - 640|, so a checkpoint at 2000
                                        // restarts at 1360 and one at 300 at 340. The block check
                                        // above is skipped while scrollingBlocksLoaded is false.
                                        Checkpoint_Counter = 5f;
                                        currentYPosition = Math.Abs(last_Checkpoint - 640f);
                                        scrollingEnemiesLoaded = false;
                                        scrollingPowerupsLoaded = false;
                                        scrollingBlocksLoaded = false;
                                    }

                                    p.Lives -= 1;
                                    // ResetPlayer receives p's index in players. The foreach
                                    // guarantees that p is in that list, so IndexOf never returns
                                    // -1 here.
                                    ResetPlayer(players.IndexOf(p), false);

                                    if (sfxON)
                                        Sounds.PlaySound(p.Death_SoundEffectName);
                                }
                                else
                                {
                                    // This branch runs only while Health is above zero, so a death
                                    // that takes Lives to 0 is not turned into LoseStage on the
                                    // same call. Each time this is reached with no lives left, one
                                    // continue is used.
                                    if (p.Lives <= 0)
                                    {
                                        // Example: with Continues at 2, the count drops to 1 and
                                        // powerDown plays; with 1, it drops to 0 and LoseGame
                                        // plays. LoseStage is entered either way, and LoseStage
                                        // accepts retry input only while Continues is above zero.
                                        p.Continues -= 1;

                                        if (p.Continues <= 0)
                                        {
                                            if (sfxON)
                                                Sounds.PlaySound("LoseGame");
                                        }
                                        else
                                        {
                                            if ((sfxON) && (p.Continues > 0))
                                                Sounds.PlaySound("powerDown");
                                        }

                                        CurrentGameState = GameState.LoseStage;

                                        // Thread.Sleep stalls the calling thread, and with it this
                                        // frame, for half a second after the switch to LoseStage.
                                        System.Threading.Thread.Sleep(500);
                                    }

                                    // gotContinue is consumed here: the sound plays once and the
                                    // flag is cleared.
                                    if (p.gotContinue == true)
                                    {
                                        if (sfxON)
                                            Sounds.PlaySound("GetContinue");

                                        p.gotContinue = false;
                                    }
                                }

                                #endregion

                            }
                            break;
                        #endregion

                        #region pause
                        // okToFire is cleared so that A held on leaving the pause cannot fire
                        // until it has been released during play.
                        case GameState.Paused:
                            {
                                okToFire = false;
                                if (currentGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.A) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.A) == true)
                                {
                                    // Selections: 0 resumes, 1 opens options and returns to
                                    // Paused, 2 opens the quit confirmation, 3 opens the purchase
                                    // screen and returns to Paused. Option 3 is reachable only in
                                    // trial mode, where maxChoice becomes 3.
                                    switch (mainMenuCurrentSelection)
                                    {
                                        case 0:
                                            menuTexture = null;
                                            CurrentGameState = GameState.Play;
                                            if (sfxON)
                                                Sounds.PlaySound("UnPause");
                                            break;

                                        case 1: //options
                                            if (sfxON)
                                                Sounds.PlaySound("click_2");
                                            menuTexture = null;
                                            CurrentGameState = GameState.OptionsScreen;
                                            NextGameState = GameState.Paused;
                                            break;
                                        case 2: //Return to Main Menu
                                            if (sfxON)
                                                Sounds.PlaySound("click_2");
                                            menuTexture = null;
                                            CurrentGameState = GameState.AreYouSure;

                                            break;

                                        case 3: // Purchase
                                            if (sfxON)
                                                Sounds.PlaySound("click_2");
                                            menuTexture = null;
                                            CurrentGameState = GameState.PurchaseGame;
                                            NextGameState = GameState.Paused;
                                            break;
                                    }
                                    // The selection goes back to 0 after any confirm, so the next
                                    // screen's menu starts at the top.
                                    mainMenuCurrentSelection = 0;
                                }

                                // The selected item's scale pulses. Sin(time × 6) + 1 ranges from
                                // 0 to 2, so the scale moves between textscale and textscale + 0.1
                                // about once every 1.05 seconds (2π / 6).
                                time = gameTime.TotalGameTime.TotalSeconds;
                                pulsate = (float)Math.Sin(time * 6) + 1;
                                mainMenuSelectionScale = textscale + pulsate * 0.05f;
                                minChoice = 0;
                                // The range is set after the confirm handling, so it only affects
                                // the wrap below and the next call's confirm.
                                maxChoice = 2;

                                if (Guide.IsTrialMode)
                                {
                                    // change max so that you can purchase the game
                                    maxChoice = 3;
                                }

                                #region Menu Controls
                                // Navigation uses edges for all three inputs, so the stick counts
                                // once as it crosses below zero, not while it stays down. Moving
                                // down from maxChoice wraps to minChoice, and moving up from
                                // minChoice wraps to maxChoice. Example in trial mode: selection 3
                                // plus 1 wraps to 0.
                                if (currentGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y < 0 &&
                                    lastGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y >= 0 ||
                                    currentGamePadState[(int)controllingPlayer[0]].DPad.Down == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].DPad.Down == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Down) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.Down) == true)
                                {
                                    if (sfxON)
                                        Sounds.PlaySound("navigate");
                                    mainMenuCurrentSelection += 1;
                                    if (mainMenuCurrentSelection > maxChoice)
                                        mainMenuCurrentSelection = minChoice;
                                    if (mainMenuCurrentSelection < minChoice)
                                        mainMenuCurrentSelection = maxChoice;
                                }

                                if (currentGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y > 0 &&
                                    lastGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y <= 0 ||
                                    currentGamePadState[(int)controllingPlayer[0]].DPad.Up == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].DPad.Up == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Up) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.Up) == true)
                                {
                                    if (sfxON)
                                        Sounds.PlaySound("navigate");
                                    mainMenuCurrentSelection -= 1;
                                    if (mainMenuCurrentSelection > maxChoice)
                                        mainMenuCurrentSelection = minChoice;
                                    if (mainMenuCurrentSelection < minChoice)
                                        mainMenuCurrentSelection = maxChoice;
                                }
                                #endregion
                            }

                            break;
                        #endregion

                        #region Win Stage
                        // Arriving from stage select skips the result screen without a bonus. The
                        // accuracy counters are cleared and the state moves straight to
                        // NextGameState on the first call.
                        case GameState.WinStage:
                            {
                                okToFire = false;

                                if (startingFromStageSelect)
                                {
                                    p.shotsFired = 0;
                                    p.shotsMissed = 0;
                                    CurrentGameState = NextGameState;
                                    menuTexture = null;
                                }
                                else
                                {
                                    // Otherwise a fresh A confirms: the accuracy counters are
                                    // cleared and 500 is added to both score and ContinueCounter
                                    // before moving to NextGameState.
                                    if (currentGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Pressed &&
                                        lastGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Released ||
                                        currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.A) == true &&
                                        lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.A) == true)
                                    {
                                        if (sfxON)
                                            Sounds.PlaySound("click_2");

                                        p.shotsFired = 0;
                                        p.shotsMissed = 0;
                                        p.score += 500;

                                        p.ContinueCounter += 500;

                                        CurrentGameState = NextGameState;
                                        menuTexture = null;
                                    }
                                }
                            }
                            break;
                        #endregion

                        #region Lose Stage
                        // Retry and quit are offered only while Continues is above zero. With none
                        // left, this state takes no input here.
                        case GameState.LoseStage:
                            {
                                okToFire = false;
                                if (p.Continues > 0)
                                {
                                    // Retry restarts the current level with three lives,
                                    // ResetPlayer for indexes 0 and 1, and cleared powerup, bullet
                                    // and enemy lists. The enemy counters are zeroed so the
                                    // stationary completion test starts again from nothing.
                                    if (currentGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Pressed &&
                                        lastGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Released ||
                                        currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.A) == true &&
                                        lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.A) == true)
                                    {
                                        if (sfxON)
                                            Sounds.PlaySound("click_2");

                                        menuTexture = null;

                                        p.shotsFired = 0;
                                        p.shotsMissed = 0;
                                        p.Lives = 3;

                                        ResetPlayer(0, false);
                                        ResetPlayer(1, false);

                                        scrollingEnemiesLoaded = false;
                                        scrollingPowerupsLoaded = false;

                                        powerups.Clear();
                                        bullets.Clear();
                                        enemies.Clear();

                                        numberOfenemiesAdded = 0;
                                        numberOfenemiesKilled = 0;

                                        CurrentGameState = GameState.Play;
                                        // The clock is reloaded only when the level has a time
                                        // limit. A level with zero minutes and zero seconds leaves
                                        // the clock as it is.
                                        if ((CurrentLevelMinutes > 0) || (CurrentLevelSeconds > 0))
                                        {
                                            gameClock.Reset = true;
                                            gameClock.Seconds = CurrentLevelSeconds;
                                            gameClock.Minutes = CurrentLevelMinutes;
                                            gameClock.Countdown = true;
                                            gameClock.paused = false;
                                        }
                                    }

                                    // Operator precedence groups this as (no save pending and a
                                    // pad B edge) or a keyboard B edge. The ScoreSaveRequested
                                    // guard therefore applies to the pad only.
                                    if ((ScoreSaveRequested == false &&
                                        currentGamePadState[(int)controllingPlayer[0]].Buttons.B == ButtonState.Pressed &&
                                        lastGamePadState[(int)controllingPlayer[0]].Buttons.B == ButtonState.Released) ||
                                        currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.B) == true &&
                                        lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.B) == true)
                                    {
                                        if (sfxON)
                                            Sounds.PlaySound("click_3");

                                        // Precedence again gives (full version and score above
                                        // zero) or windowsPurchased. A qualifying game requests a
                                        // score save and sets NextGameState to MainMenu while
                                        // leaving CurrentGameState unchanged. Otherwise the game
                                        // returns to the main menu at once, with the menu song
                                        // loaded.
                                        if ((!Guide.IsTrialMode) && (players[0].score > 0) || windowsPurchased == true)
                                        {
                                            ScoreSaveRequested = true;
                                            NextGameState = GameState.MainMenu;
                                        }
                                        else
                                        {

                                            menuTexture = null;
                                            CurrentGameState = GameState.MainMenu;

                                            // Menu-music setup, repeated in several states below:
                                            // both flags are cleared, the menu song is loaded and
                                            // started, then paused when music is on or stopped
                                            // when it is off, and MusicReady is set again.
                                            MusicReady = false;
                                            MusicPlaying = false;
                                            if (musicON)
                                            {
                                                BackgroundMusic = Content.Load<Song>(@"Music\MenuSong");
                                                MediaPlayer.Play(BackgroundMusic);
                                                MediaPlayer.Pause();
                                                MusicReady = true;
                                            }
                                            else
                                            {
                                                BackgroundMusic = Content.Load<Song>(@"Music\MenuSong");
                                                MediaPlayer.Play(BackgroundMusic);
                                                MediaPlayer.Stop();
                                                MusicReady = true;
                                            }

                                        }
                                    }
                                }
                            }
                            break;
                        #endregion

                        #region Win Game
                        case GameState.WinGame:
                            {
                                okToFire = false;
                                // Converts leftover cash into score. Once timeSinceLastTick passes
                                // 1 it is not reset here, so every later call takes 10 cash and
                                // adds 50 score until the cash is gone. Example: 35 cash becomes
                                // 25, 15 and 5 with 50 points each, then -5 is set to 0 with no
                                // points, 150 points in all.
                                if (players[0].Cash > 0)
                                {
                                    if (timeSinceLastTick > 1)
                                    {
                                        players[0].Cash -= 10;
                                        if (players[0].Cash > 0)
                                            players[0].score += 50;
                                        else
                                            players[0].Cash = 0;

                                        if (sfxON)
                                            Sounds.PlaySound("click_2");
                                    }
                                    else
                                    {
                                        timeSinceLastTick += elapsed;
                                    }
                                }

                                // Same precedence as the lose screen: the save guard covers only
                                // pad A. The 2500 bonus is added before the save check, so a score
                                // of 0 becomes 2500 and passes the score > 0 test in the full
                                // version.
                                if ((ScoreSaveRequested == false &&
                                    currentGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Released) ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.A) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.A) == true)
                                {
                                    if (sfxON)
                                        Sounds.PlaySound("click_2");

                                    players[0].score += 2500;
                                    players[0].ContinueCounter += 2500;

                                    if ((!Guide.IsTrialMode) && (players[0].score > 0) || windowsPurchased == true)
                                    {
                                        ScoreSaveRequested = true;
                                        // High scores come first, with Credits queued in
                                        // NextGameState. offsetY 0 starts the credits scroll from
                                        // the top, and canCancelCredits is cleared.
                                        CurrentGameState = GameState.HighScores;
                                        NextGameState = GameState.Credits;
                                        offsetY = 0;
                                        canCancelCredits = false;
                                    }
                                    else
                                    {
                                        menuTexture = null;
                                        CurrentGameState = GameState.Credits;
                                        offsetY = 0;
                                        canCancelCredits = false;
                                    }
                                    // Resetting this makes a later cash count wait again for
                                    // timeSinceLastTick to pass 1.
                                    timeSinceLastTick = 0;
                                }
                            }
                            break;
                        #endregion

                        #region Lose Game
                        // The same save-or-leave choice as WinGame but without a bonus. A
                        // qualifying score goes to HighScores and then MainMenu, otherwise
                        // straight to MainMenu with the menu song.
                        case GameState.LoseGame:
                            {
                                okToFire = false;
                                if ((ScoreSaveRequested == false &&
                                    currentGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Released) ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.A) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.A) == true)
                                {
                                    if (sfxON)
                                        Sounds.PlaySound("click_2");

                                    if ((!Guide.IsTrialMode) && (players[0].score > 0) || windowsPurchased == true)
                                    {
                                        ScoreSaveRequested = true;
                                        CurrentGameState = GameState.HighScores;
                                        NextGameState = GameState.MainMenu;
                                    }
                                    else
                                    {

                                        menuTexture = null;
                                        CurrentGameState = GameState.MainMenu;
                                        NextGameState = GameState.MainMenu;

                                        MusicReady = false;
                                        MusicPlaying = false;
                                        if (musicON)
                                        {
                                            BackgroundMusic = Content.Load<Song>(@"Music\MenuSong");
                                            MediaPlayer.Play(BackgroundMusic);
                                            MediaPlayer.Pause();
                                            MusicReady = true;
                                        }
                                        else
                                        {
                                            BackgroundMusic = Content.Load<Song>(@"Music\MenuSong");
                                            MediaPlayer.Play(BackgroundMusic);
                                            MediaPlayer.Stop();
                                            MusicReady = true;
                                        }
                                    }
                                }
                            }
                            break;
                        #endregion

                        #region Main Menu
                        case GameState.MainMenu:
                            {
                                okToFire = false;
                                // B returns to controller selection. The return leaves Controls at
                                // once, skipping any remaining players and the copy of the current
                                // input into the last-state arrays.
                                if (currentGamePadState[(int)controllingPlayer[0]].Buttons.B == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].Buttons.B == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.B) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.B) == true)
                                {

                                    if (sfxON)
                                        Sounds.PlaySound("click_3");
                                    menuTexture = null;
                                    CurrentGameState = GameState.GetControllingPlayer;
                                    NextGameState = GameState.MainMenu;
                                    return;
                                }

                                if (currentGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.A) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.A) == true)
                                {
                                    // Selections 0 to 5 are always reachable. Selection 6,
                                    // purchase, is reachable only in trial mode, where maxChoice
                                    // becomes 6.
                                    switch (mainMenuCurrentSelection)
                                    {
                                        // New game: clears the story and shop, the object lists
                                        // and the enemy counters, resets both player slots with
                                        // true, sets CurrentLevel to 0 and opens stage select.
                                        // With CurrentLevel at 0, full-version stage select allows
                                        // only stage 0.
                                        case 0:
                                            if (sfxON)
                                                Sounds.PlaySound("click_2");
                                            currentDemoStage = 0;
                                            menuTexture = null;
                                            ResetGame(p);
                                            CurrentGameState = GameState.StageSelectScreen;
                                            curStory = null;
                                            curShop = null;
                                            showWeaponsShop = false;

                                            powerups.Clear();
                                            bullets.Clear();
                                            enemies.Clear();

                                            numberOfenemiesAdded = 0;
                                            numberOfenemiesKilled = 0;
                                            numberOfenemiesThisStage = 0;

                                            ResetPlayer(0, true);
                                            ResetPlayer(1, true);

                                            CurrentLevel = 0;

                                            break;

                                        case 1: //options
                                            if (sfxON)
                                                Sounds.PlaySound("click_2");
                                            menuTexture = null;
                                            CurrentGameState = GameState.OptionsScreen;
                                            NextGameState = GameState.MainMenu;
                                            break;
                                        case 2: //high scores
                                            if (sfxON)
                                                Sounds.PlaySound("click_2");

                                            // High scores need the full version or
                                            // windowsPurchased, and the score is not checked here.
                                            // Otherwise the purchase screen opens and returns to
                                            // MainMenu.
                                            if (!(Guide.IsTrialMode) || windowsPurchased == true)
                                            {
                                                menuTexture = null;
                                                CurrentGameState = GameState.HighScores;
                                                NextGameState = GameState.MainMenu;
                                                // Requests a score load. This method only sets the
                                                // flag; it does not act on it.
                                                ScoreLoadRequested = true;
                                            }
                                            else
                                            {
                                                menuTexture = null;
                                                CurrentGameState = GameState.PurchaseGame;
                                                NextGameState = GameState.MainMenu;
                                            }
                                            break;

                                        case 3://How To Play
                                            if (sfxON)
                                                Sounds.PlaySound("click_2");
                                            menuTexture = null;
                                            CurrentGameState = GameState.HowToPlay;
                                            break;

                                        case 4: // Credits
                                            if (sfxON)
                                                Sounds.PlaySound("click_2");
                                            menuTexture = null;
                                            CurrentGameState = GameState.Credits;
                                            // offsetY 0 starts the credits from the top. Unlike
                                            // the WinGame path, canCancelCredits is left as it is.
                                            offsetY = 0;

                                            break;
                                        case 5: // Exit
                                            if (sfxON)
                                                Sounds.PlaySound("click_2");
                                            menuTexture = null;
                                            // Game.Exit ends the game loop. menuTexture is cleared
                                            // first, as on every other screen change.
                                            Exit();
                                            break;
                                        case 6: // Purchase
                                            if (sfxON)
                                                Sounds.PlaySound("click_2");
                                            // The purchase item acts only in trial mode or while
                                            // windowsPurchased is false. Otherwise the press only
                                            // plays the click.
                                            if (Guide.IsTrialMode || !windowsPurchased)
                                            {
                                                menuTexture = null;
                                                CurrentGameState = GameState.PurchaseGame;
                                                NextGameState = GameState.MainMenu;
                                            }
                                            break;

                                    }
                                    mainMenuCurrentSelection = 0;
                                }

                                // The range is set after the confirm handling, so the wrap below
                                // uses 0 to 5, or 0 to 6 in trial mode.
                                minChoice = 0;
                                maxChoice = 5;

                                if (Guide.IsTrialMode)
                                {
                                    // change max so that you can purchase the game
                                    maxChoice = 6;
                                }

                                time = gameTime.TotalGameTime.TotalSeconds;
                                pulsate = (float)Math.Sin(time * 6) + 1;
                                mainMenuSelectionScale = textscale + pulsate * 0.05f;

                                #region Menu Controls
                                if (currentGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y < 0 &&
                                    lastGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y >= 0 ||
                                    currentGamePadState[(int)controllingPlayer[0]].DPad.Down == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].DPad.Down == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Down) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.Down) == true)
                                {
                                    if (sfxON)
                                        Sounds.PlaySound("navigate");

                                    mainMenuCurrentSelection += 1;
                                    if (mainMenuCurrentSelection > maxChoice)
                                        mainMenuCurrentSelection = minChoice;
                                    if (mainMenuCurrentSelection < minChoice)
                                        mainMenuCurrentSelection = maxChoice;
                                }

                                if (currentGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y > 0 &&
                                    lastGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y <= 0 ||
                                    currentGamePadState[(int)controllingPlayer[0]].DPad.Up == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].DPad.Up == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Up) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.Up) == true)
                                {
                                    if (sfxON)
                                        Sounds.PlaySound("navigate");

                                    mainMenuCurrentSelection -= 1;
                                    if (mainMenuCurrentSelection > maxChoice)
                                        mainMenuCurrentSelection = minChoice;
                                    if (mainMenuCurrentSelection < minChoice)
                                        mainMenuCurrentSelection = maxChoice;
                                }

                                #endregion
                            }
                            break;
                        #endregion

                        #region Are You Sure?
                        // Two choices: 0 quits to the main menu and 1 returns to Paused. The wrap
                        // below uses fixed bounds of 0 and 1 rather than minChoice and maxChoice.
                        case GameState.AreYouSure:
                            {

                                okToFire = false;
                                if (currentGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.A) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.A) == true)
                                {
                                    switch (mainMenuCurrentSelection)
                                    {
                                        case 0:
                                            if (sfxON)
                                                Sounds.PlaySound("click_2");

                                            // Both branches set up the menu music, and a
                                            // qualifying game also requests a score save with
                                            // NextGameState set to MainMenu. CurrentGameState
                                            // becomes MainMenu after either branch.
                                            if ((!Guide.IsTrialMode) && (players[0].score > 0) || windowsPurchased == true)
                                            {

                                                menuTexture = null;

                                                MusicReady = false;
                                                MusicPlaying = false;
                                                if (musicON)
                                                {
                                                    BackgroundMusic = Content.Load<Song>(@"Music\MenuSong");
                                                    MediaPlayer.Play(BackgroundMusic);
                                                    MediaPlayer.Pause();
                                                    MusicReady = true;
                                                }
                                                else
                                                {
                                                    BackgroundMusic = Content.Load<Song>(@"Music\MenuSong");
                                                    MediaPlayer.Play(BackgroundMusic);
                                                    MediaPlayer.Stop();
                                                    MusicReady = true;
                                                }
                                                ScoreSaveRequested = true;
                                                NextGameState = GameState.MainMenu;
                                            }
                                            else
                                            {
                                                menuTexture = null;

                                                MusicReady = false;
                                                MusicPlaying = false;
                                                if (musicON)
                                                {
                                                    BackgroundMusic = Content.Load<Song>(@"Music\MenuSong");
                                                    MediaPlayer.Play(BackgroundMusic);
                                                    MediaPlayer.Pause();
                                                    MusicReady = true;
                                                }
                                                else
                                                {
                                                    BackgroundMusic = Content.Load<Song>(@"Music\MenuSong");
                                                    MediaPlayer.Play(BackgroundMusic);
                                                    MediaPlayer.Stop();
                                                    MusicReady = true;
                                                }
                                            }
                                            CurrentGameState = GameState.MainMenu;
                                            break;

                                        case 1:
                                            if (sfxON)
                                                Sounds.PlaySound("click_3");
                                            menuTexture = null;
                                            CurrentGameState = GameState.Paused;
                                            break;
                                    }
                                    mainMenuCurrentSelection = 0;
                                }
                                // B, Back or keyboard B cancel back to Paused. Back also opens
                                // this screen from play, but the same held press cannot cancel it,
                                // because Back must be released and pressed again to make a new
                                // edge.
                                if (currentGamePadState[(int)controllingPlayer[0]].Buttons.B == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].Buttons.B == ButtonState.Released ||
                                    currentGamePadState[(int)controllingPlayer[0]].Buttons.Back == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].Buttons.Back == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.B) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.B) == true)
                                {
                                    if (sfxON)
                                        Sounds.PlaySound("click_3");

                                    menuTexture = null;
                                    CurrentGameState = GameState.Paused;
                                }

                                time = gameTime.TotalGameTime.TotalSeconds;
                                pulsate = (float)Math.Sin(time * 6) + 1;
                                mainMenuSelectionScale = textscale + pulsate * 0.05f;

                                #region Menu Controls
                                if (currentGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y < 0 &&
                                    lastGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y >= 0 ||
                                    currentGamePadState[(int)controllingPlayer[0]].DPad.Down == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].DPad.Down == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Down) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.Down) == true)
                                {
                                    if (sfxON)
                                        Sounds.PlaySound("navigate");

                                    mainMenuCurrentSelection += 1;
                                    if (mainMenuCurrentSelection > 1)
                                        mainMenuCurrentSelection = 0;
                                    if (mainMenuCurrentSelection < 0)
                                        mainMenuCurrentSelection = 1;
                                }

                                if (currentGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y > 0 &&
                                    lastGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y <= 0 ||
                                    currentGamePadState[(int)controllingPlayer[0]].DPad.Up == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].DPad.Up == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Up) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.Up) == true)
                                {
                                    if (sfxON)
                                        Sounds.PlaySound("navigate");

                                    mainMenuCurrentSelection -= 1;
                                    if (mainMenuCurrentSelection > 1)
                                        mainMenuCurrentSelection = 0;
                                    if (mainMenuCurrentSelection < 0)
                                        mainMenuCurrentSelection = 1;
                                }
                                #endregion
                            }
                            break;
                        #endregion

                        #region Confirm Purchase
                        // Choice 0 returns to WeaponShop with weaponShopItem still set, and the
                        // shop then calls PurchaseItem on its next call. Choice 1, and B or Back,
                        // set weaponShopItem to -1 so that no purchase happens.
                        case GameState.ConfirmPurchase:
                            {

                                okToFire = false;
                                if (currentGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.A) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.A) == true)
                                {
                                    switch (mainMenuCurrentSelection)
                                    {
                                        case 0:
                                            if (sfxON)
                                                Sounds.PlaySound("click_2");

                                            menuTexture = null;
                                            CurrentGameState = GameState.WeaponShop;

                                            break;

                                        case 1:
                                            if (sfxON)
                                                Sounds.PlaySound("click_3");
                                            menuTexture = null;

                                            weaponShopItem = -1;
                                            CurrentGameState = GameState.WeaponShop;
                                            break;
                                    }
                                    mainMenuCurrentSelection = 0;
                                }
                                if (currentGamePadState[(int)controllingPlayer[0]].Buttons.B == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].Buttons.B == ButtonState.Released ||
                                    currentGamePadState[(int)controllingPlayer[0]].Buttons.Back == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].Buttons.Back == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.B) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.B) == true)
                                {
                                    if (sfxON)
                                        Sounds.PlaySound("click_3");

                                    menuTexture = null;
                                    weaponShopItem = -1;
                                    CurrentGameState = GameState.WeaponShop;
                                }

                                time = gameTime.TotalGameTime.TotalSeconds;
                                pulsate = (float)Math.Sin(time * 6) + 1;
                                mainMenuSelectionScale = textscale + pulsate * 0.05f;

                                #region Menu Controls
                                if (currentGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y < 0 &&
                                    lastGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y >= 0 ||
                                    currentGamePadState[(int)controllingPlayer[0]].DPad.Down == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].DPad.Down == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Down) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.Down) == true)
                                {
                                    if (sfxON)
                                        Sounds.PlaySound("navigate");

                                    mainMenuCurrentSelection += 1;
                                    if (mainMenuCurrentSelection > 1)
                                        mainMenuCurrentSelection = 0;
                                    if (mainMenuCurrentSelection < 0)
                                        mainMenuCurrentSelection = 1;
                                }

                                if (currentGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y > 0 &&
                                    lastGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y <= 0 ||
                                    currentGamePadState[(int)controllingPlayer[0]].DPad.Up == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].DPad.Up == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Up) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.Up) == true)
                                {
                                    if (sfxON)
                                        Sounds.PlaySound("navigate");

                                    mainMenuCurrentSelection -= 1;
                                    if (mainMenuCurrentSelection > 1)
                                        mainMenuCurrentSelection = 0;
                                    if (mainMenuCurrentSelection < 0)
                                        mainMenuCurrentSelection = 1;
                                }
                                #endregion
                            }

                            break;
                        #endregion

                        #region Story Mode

                        // The voice line starts once per story. voicePlaying stays true until the
                        // story is left, and no voice starts after the story is done.
                        case GameState.StoryMode:
                            {
                                okToFire = false;
                                if (curStory != null)
                                {
                                    if (voiceON && !voicePlaying && !curStory.done)
                                    {
                                        Sounds.PlaySound(curStoryName);
                                        voicePlaying = true;
                                    }

                                    // curStory.Update runs on every call before the A test.
                                    // Whether done has been set, by this method or by Update,
                                    // decides which A action applies.
                                    curStory.Update(elapsed);

                                    if (!(curStory.done))
                                    {
                                        if (currentGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Pressed &&
                                            lastGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Released ||
                                            currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.A) == true &&
                                            lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.A) == true)
                                        {
                                            // The first A skips to the end by marking the story
                                            // done. A second A leaves the story.
                                            curStory.done = true;

                                            if (sfxON)
                                                Sounds.PlaySound("click_2");
                                        }
                                    }
                                    else
                                    {
                                        if (currentGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Pressed &&
                                            lastGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Released ||
                                            currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.A) == true &&
                                            lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.A) == true)
                                        {
                                            // Leaving stops the voice cue and drops the story. The
                                            // next state is the weapon shop when showWeaponsShop
                                            // is set, otherwise Warp.
                                            menuTexture = null;
                                            Sounds.StopCue(curStoryName);
                                            voicePlaying = false;
                                            curStory = null;

                                            if (showWeaponsShop)
                                            {
                                                CurrentGameState = GameState.WeaponShop;
                                            }
                                            else
                                            {
                                                CurrentGameState = GameState.Warp;

                                                if (sfxON)
                                                    Sounds.PlaySound("click_2");
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        case GameState.WeaponShop:
                            {
                                // Negative cash skips the shop and goes straight to Warp, clearing
                                // the shop and the flag that led here.
                                if (p.Cash < 0)
                                {
                                    menuTexture = null;
                                    curShop = null;
                                    CurrentGameState = GameState.Warp;
                                    showWeaponsShop = false;
                                }
                                else
                                {
                                    if (curShop == null)
                                    {
                                        // The shop is created on the first call in this state, and
                                        // input is read only from the next call on, so the press
                                        // that opened it cannot act inside the shop.
                                        curShop = new WeaponShop(safeBounds);
                                    }
                                    else
                                    {
                                        okToFire = false;
                                        if (curShop != null)
                                        {
                                            bool playNavBeep = false;
                                            // The shop updates before input is read, with elapsed
                                            // and the current player.
                                            curShop.Update(elapsed, p);

                                            bool increment = false;
                                            bool decrement = false;
                                            // Left and right move through ShopSelectionType
                                            // without wrapping. From 0, left does nothing, and
                                            // from Length - 1, right does nothing.
                                            if (currentGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.X > 0 &&
                                                lastGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.X <= 0 ||
                                                currentGamePadState[(int)controllingPlayer[0]].DPad.Right == ButtonState.Pressed &&
                                                lastGamePadState[(int)controllingPlayer[0]].DPad.Right == ButtonState.Released ||
                                                currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Right) == true &&
                                                lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.Right) == true)
                                            {
                                                if (curShop.curSelection < curShop.ShopSelectionType.Length - 1)
                                                {
                                                    increment = true;
                                                    curShop.curSelection++;
                                                }
                                            }

                                            if (currentGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.X < 0 &&
                                                lastGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.X >= 0 ||
                                                currentGamePadState[(int)controllingPlayer[0]].DPad.Left == ButtonState.Pressed &&
                                                lastGamePadState[(int)controllingPlayer[0]].DPad.Left == ButtonState.Released ||
                                                currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Left) == true &&
                                                lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.Left) == true)
                                            {
                                                if (curShop.curSelection > 0)
                                                {
                                                    decrement = true;
                                                    curShop.curSelection--;
                                                }
                                            }

                                            if ((increment || decrement))
                                            {
                                                if (sfxON)
                                                {
                                                    if (playNavBeep)
                                                        Sounds.PlaySound("navigate");
                                                }
                                            }

                                            if (currentGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Pressed &&
                                                lastGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Released ||
                                                currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.A) == true &&
                                                lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.A) == true)
                                            {

                                                bool doPurchase = false;
                                                // A weapon item, meaning a type below 1000, that
                                                // differs from the current weapon and is affordable
                                                // goes through ConfirmPurchase. Anything else,
                                                // including unaffordable items and types of 1000 or
                                                // more, is passed straight to PurchaseItem. Example:
                                                // a cost of 300 with 250 cash skips the confirmation
                                                // and calls PurchaseItem directly.
                                                if ((curShop.ShopSelectionType[curShop.curSelection] < 1000)
                                                    && (curShop.ShopSelectionType[curShop.curSelection] != p.currentWeapon)
                                                    && p.Cash >= curShop.shopSelectionCost[curShop.curSelection])
                                                {
                                                    doPurchase = true;
                                                }

                                                if (doPurchase == true)
                                                {
                                                    menuTexture = null;
                                                    weaponShopItem = curShop.curSelection;
                                                    CurrentGameState = GameState.ConfirmPurchase;
                                                    // This break leaves the whole switch, so the rest of
                                                    // the shop handling on this call, including the B
                                                    // exit, is skipped.
                                                    break;
                                                }
                                                else
                                                {
                                                    if (sfxON)
                                                        Sounds.PlaySound("click_2");
                                                    curShop.PurchaseItem(p, ref Sounds);
                                                    // Clearing the marker keeps the check below from
                                                    // calling PurchaseItem a second time on this call.
                                                    weaponShopItem = -1;
                                                }
                                            }

                                            // weaponShopItem holds the selection stored before
                                            // ConfirmPurchase, and it is still set only when that
                                            // screen returned with choice 0. The purchase then
                                            // runs once and the marker is cleared.
                                            if (weaponShopItem != -1)
                                            {
                                                if (sfxON)
                                                    Sounds.PlaySound("click_2");
                                                curShop.PurchaseItem(p, ref Sounds);
                                                weaponShopItem = -1;
                                            }

                                            if (currentGamePadState[(int)controllingPlayer[0]].Buttons.B == ButtonState.Pressed &&
                                                lastGamePadState[(int)controllingPlayer[0]].Buttons.B == ButtonState.Released ||
                                                currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.B) == true &&
                                                lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.B) == true)
                                            {
                                                // B drops the shop object, so the next visit builds
                                                // a fresh WeaponShop, and continues to Warp.
                                                menuTexture = null;
                                                curShop = null;
                                                CurrentGameState = GameState.Warp;
                                                showWeaponsShop = false;

                                                if (sfxON)
                                                    Sounds.PlaySound("click_3");
                                            }
                                        }
                                    }
                                }
                            }

                            break;
                        #endregion

                        #region HighScores
                        case GameState.HighScores:
                            {
                                okToFire = false;
                                if (currentGamePadState[(int)controllingPlayer[0]].Buttons.B == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].Buttons.B == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.B) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.B) == true)
                                {
                                    // Leaving high scores always clears the run: objects,
                                    // counters, both player slots and CurrentLevel are reset
                                    // before moving to NextGameState.
                                    powerups.Clear();
                                    bullets.Clear();
                                    enemies.Clear();

                                    numberOfenemiesAdded = 0;
                                    numberOfenemiesKilled = 0;
                                    numberOfenemiesThisStage = 0;

                                    ResetPlayer(0, true);
                                    ResetPlayer(1, true);

                                    CurrentLevel = 0;
                                    if (sfxON)
                                        Sounds.PlaySound("click_3");
                                    menuTexture = null;
                                    CurrentGameState = NextGameState;

                                    // The menu song is set up only when the target is MainMenu and
                                    // music is on. There is no stopped-song branch here.
                                    if (CurrentGameState == GameState.MainMenu)
                                    {

                                        MusicReady = false;
                                        MusicPlaying = false;
                                        if (musicON)
                                        {
                                            BackgroundMusic = Content.Load<Song>(@"Music\MenuSong");
                                            MediaPlayer.Play(BackgroundMusic);
                                            MediaPlayer.Pause();
                                            MusicReady = true;
                                        }
                                    }

                                    mainMenuCurrentSelection = 0;

                                }
                                if (currentGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.A) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.A) == true)
                                {
                                    if (sfxON)
                                        Sounds.PlaySound("click_2");
                                    // A switches between the two score views, and Rebuild is
                                    // called so the change shows.
                                    showingOwn_ = !showingOwn_;
                                    Rebuild();
                                }

                                if (currentGamePadState[(int)controllingPlayer[0]].Buttons.X == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].Buttons.X == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.X) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.X) == true)
                                {
                                    // X and Y are ignored while the Guide is visible.
                                    if (!Guide.IsVisible)
                                    {
                                        if (sfxON)
                                            Sounds.PlaySound("click_2");

                                        ScoreLoadRequested = true;
                                    }
                                }

                                if (currentGamePadState[(int)controllingPlayer[0]].Buttons.Y == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].Buttons.Y == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Y) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.Y) == true)
                                {
                                    if (!Guide.IsVisible)
                                    {
                                        if (sfxON)
                                            Sounds.PlaySound("click_2");
                                        menuTexture = null;
                                        // The selection is reset so the confirmation opens on
                                        // choice 0.
                                        CurrentGameState = GameState.ConfirmScoreReset;
                                        mainMenuCurrentSelection = 0;
                                    }
                                }

                                #region Menu Controls
                                // Scrolling is continuous while the stick is past 0.2 or the D-pad
                                // is held, and is scaled by elapsed. Keyboard Down counts only on
                                // the call it is first pressed, because of the && with the
                                // previous state. offsetY runs from 0 to 50 line spacings, which
                                // is 1500 with a LineSpacing of 30.
                                if (currentGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y < -0.2f ||
                                    currentGamePadState[(int)controllingPlayer[0]].DPad.Down == ButtonState.Pressed ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Down) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.Down) == true)
                                {
                                    // move scroll text down
                                    if (offsetY < (50 * ScoreFont.LineSpacing))
                                        offsetY += (menuScrollSpeed * elapsed);
                                    else
                                        offsetY = (50 * ScoreFont.LineSpacing);
                                }

                                // Scrolling up mirrors scrolling down: it subtracts while offsetY
                                // is positive and sets it to 0 once it is not.
                                if (currentGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y > 0.2f ||
                                    currentGamePadState[(int)controllingPlayer[0]].DPad.Up == ButtonState.Pressed ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Up) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.Up) == true)
                                {
                                    // move scroll text up
                                    if (offsetY > 0)
                                        offsetY -= (menuScrollSpeed * elapsed);
                                    else
                                        offsetY = 0;
                                }
                                #endregion
                            }
                            break;
                        #endregion

                        #region How to play
                        case GameState.HowToPlay:
                            {
                                okToFire = false;
                                // Any fresh A leaves this screen for the main menu. No other input
                                // is read here.
                                if (currentGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.A) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.A) == true)
                                {
                                    if (sfxON)
                                        Sounds.PlaySound("click_3");
                                    menuTexture = null;
                                    CurrentGameState = GameState.MainMenu;
                                }
                            }
                            break;
                        #endregion

                        #region Splash_Screen
                        case GameState.SplashScreen:
                            {
                                okToFire = false;
                                // The splash ends once the video has started and the player
                                // reports Stopped. It then moves to controller selection with the
                                // background transition timer reset.
                                if (videoStarted && videoPlayer.State == MediaState.Stopped)
                                {
                                    menuTexture = null;
                                    bgTransitionTimer = 0.0f;
                                    CurrentGameState = GameState.GetControllingPlayer;
                                }
                            }
                            break;
                        #endregion

                        #region Options
                        // Four rows, 0 to 3, with wrap: 0 toggles music, 1 is volume and is
                        // adjusted with left and right, 2 toggles sound effects, and 3 toggles
                        // rumble. A on row 1 does nothing.
                        case GameState.OptionsScreen:
                            {
                                okToFire = false;
                                if (currentGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.A) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.A) == true)
                                {
                                    switch (mainMenuCurrentSelection)
                                    {
                                        case 0:
                                            if (sfxON)
                                                Sounds.PlaySound("click_2");

                                            // Turning music on loads the menu song only if no song
                                            // is loaded; otherwise the current BackgroundMusic is
                                            // played again. Turning it off stops playback and
                                            // clears both music flags.
                                            musicON = !musicON;

                                            if (musicON)
                                            {
                                                if (BackgroundMusic == null)
                                                {
                                                    BackgroundMusic = Content.Load<Song>(@"Music\MenuSong");
                                                    MediaPlayer.Play(BackgroundMusic);
                                                    MusicReady = true;
                                                }
                                                else
                                                    MediaPlayer.Play(BackgroundMusic);
                                            }
                                            else
                                            {
                                                MediaPlayer.Stop();
                                                MusicReady = false;
                                                MusicPlaying = false;
                                            }
                                            break;
                                        case 2: // Sfx
                                            // The click plays before the toggle, so it is heard
                                            // when switching sound effects off but not when
                                            // switching them on.
                                            if (sfxON)
                                                Sounds.PlaySound("click_2");
                                            sfxON = !sfxON;
                                            break;

                                        case 3: // rumble
                                            if (sfxON)
                                                Sounds.PlaySound("click_2");

                                            // rumbleON only gates the vibration calls at the top
                                            // of Controls. The stop call there still runs.
                                            rumbleON = !rumbleON;
                                            break;
                                    }
                                }

                                if (currentGamePadState[(int)controllingPlayer[0]].Buttons.B == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].Buttons.B == ButtonState.Released ||
                                    currentGamePadState[(int)controllingPlayer[0]].Buttons.Back == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].Buttons.Back == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.B) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.B) == true)
                                {
                                    if (sfxON)
                                        Sounds.PlaySound("click_3");

                                    menuTexture = null;
                                    // Returns to whichever state opened options, via
                                    // NextGameState, which is either MainMenu or Paused.
                                    CurrentGameState = NextGameState;

                                    mainMenuCurrentSelection = 0;
                                }

                                time = gameTime.TotalGameTime.TotalSeconds;
                                pulsate = (float)Math.Sin(time * 6) + 1;
                                mainMenuSelectionScale = textscale + pulsate * 0.05f;

                                #region Menu Controls
                                if (currentGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y < 0 &&
                                    lastGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y >= 0 ||
                                    currentGamePadState[(int)controllingPlayer[0]].DPad.Down == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].DPad.Down == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Down) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.Down) == true)
                                {
                                    if (sfxON)
                                        Sounds.PlaySound("navigate");

                                    mainMenuCurrentSelection += 1;
                                    // The wrap uses fixed bounds of 0 and 3 rather than minChoice
                                    // and maxChoice.
                                    if (mainMenuCurrentSelection > 3)
                                        mainMenuCurrentSelection = 0;
                                }

                                if (currentGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y > 0 &&
                                    lastGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y <= 0 ||
                                    currentGamePadState[(int)controllingPlayer[0]].DPad.Up == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].DPad.Up == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Up) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.Up) == true)
                                {
                                    if (sfxON)
                                        Sounds.PlaySound("navigate");

                                    mainMenuCurrentSelection -= 1;
                                    if (mainMenuCurrentSelection < 0)
                                        mainMenuCurrentSelection = 3;
                                }

                                if (currentGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.X < 0 &&
                                    lastGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.X >= 0 ||
                                    currentGamePadState[(int)controllingPlayer[0]].DPad.Left == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].DPad.Left == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Left) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.Left) == true)
                                {
                                    // Volume moves in steps of 10 within 0 to 100 and is passed to
                                    // MediaPlayer.Volume as a value from 0 to 1. Example: 70
                                    // becomes 0.7, and pressing left at 0 stays at 0.
                                    if (mainMenuCurrentSelection == 1)
                                    {
                                        musicVolume -= 10;
                                        musicVolume = (int)MathHelper.Clamp(musicVolume, 0, 100);

                                        if (sfxON)
                                            Sounds.PlaySound("click_2");

                                        MediaPlayer.Volume = (musicVolume * 0.01f);
                                    }
                                }

                                if (currentGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.X > 0 &&
                                    lastGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.X <= 0 ||
                                    currentGamePadState[(int)controllingPlayer[0]].DPad.Right == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].DPad.Right == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Right) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.Right) == true)
                                {
                                    if (mainMenuCurrentSelection == 1)
                                    {
                                        musicVolume += 10;
                                        musicVolume = (int)MathHelper.Clamp(musicVolume, 0, 100);

                                        if (sfxON)
                                            Sounds.PlaySound("click_2");

                                        MediaPlayer.Volume = (musicVolume * 0.01f);
                                    }
                                }
                                #endregion
                            }
                            break;
                        #endregion

                        #region Marketplace

                        case GameState.PurchaseGame:
                            {
                                okToFire = false;

                                // Active only in trial mode or while windowsPurchased is false.
                                // Otherwise this state takes no input here. Start or A confirm.
                                if ((Guide.IsTrialMode == true) || (windowsPurchased == false))
                                {
                                    bool dispatchCommand = false;
                                    if (currentGamePadState[(int)controllingPlayer[0]].Buttons.Start == ButtonState.Pressed &&
                                        lastGamePadState[(int)controllingPlayer[0]].Buttons.Start == ButtonState.Released ||
                                        currentGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Pressed &&
                                        lastGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Released ||
                                        currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.A) == true &&
                                        lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.A) == true)
                                    {
                                        dispatchCommand = true;
                                    }

                                    if (dispatchCommand)
                                    {
                                        switch (mainMenuCurrentSelection)
                                        {
                                            #region Buy game
                                            case 0:
                                                {
                                                    // If CanPlayerBuyGame refuses, cannotPurchaseTimer
                                                    // is set to 1.5 instead of opening the marketplace.
                                                    if (CanPlayerBuyGame(controllingPlayer[0]))
                                                    {
                                                        Guide.ShowMarketplace(controllingPlayer[0]);
                                                    }
                                                    else
                                                    {
                                                        cannotPurchaseTimer = 1.5f;
                                                    }
                                                }
                                                break;
                                            #endregion

                                            #region Skip
                                            case 1:
                                                {
                                                    menuTexture = null;

                                                    // Skip returns to NextGameState while CurrentLevel
                                                    // is below 8. From level 8 on, it goes to the main
                                                    // menu with the menu song set up.
                                                    if (CurrentLevel < 8)
                                                    {
                                                        CurrentGameState = NextGameState;
                                                    }
                                                    else
                                                    {
                                                        menuTexture = null;
                                                        CurrentGameState = GameState.MainMenu;

                                                        MusicReady = false;
                                                        MusicPlaying = false;
                                                        if (musicON)
                                                        {
                                                            BackgroundMusic = Content.Load<Song>(@"Music\MenuSong");
                                                            MediaPlayer.Play(BackgroundMusic);
                                                            MediaPlayer.Pause();
                                                            MusicReady = true;
                                                        }
                                                        else
                                                        {
                                                            BackgroundMusic = Content.Load<Song>(@"Music\MenuSong");
                                                            MediaPlayer.Play(BackgroundMusic);
                                                            MediaPlayer.Stop();
                                                            MusicReady = true;
                                                        }
                                                    }
                                                }
                                                break;
                                                #endregion
                                        }
                                        mainMenuCurrentSelection = 0;
                                    }

                                    minChoice = 0;
                                    // Two choices, buy and skip. The range is set after the
                                    // confirm handling and used by the wrap below.
                                    maxChoice = 1;

                                    time = gameTime.TotalGameTime.TotalSeconds;
                                    pulsate = (float)Math.Sin(time * 6) + 1;
                                    mainMenuSelectionScale = textscale + pulsate * 0.05f;

                                    #region Menu Controls
                                    if (currentGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y < 0 &&
                                        lastGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y >= 0 ||
                                        currentGamePadState[(int)controllingPlayer[0]].DPad.Down == ButtonState.Pressed &&
                                        lastGamePadState[(int)controllingPlayer[0]].DPad.Down == ButtonState.Released ||
                                        currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Down) == true &&
                                        lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.Down) == true)
                                    {
                                        if (sfxON)
                                            Sounds.PlaySound("navigate");

                                        mainMenuCurrentSelection += 1;
                                        if (mainMenuCurrentSelection > maxChoice)
                                            mainMenuCurrentSelection = minChoice;
                                        if (mainMenuCurrentSelection < minChoice)
                                            mainMenuCurrentSelection = maxChoice;
                                    }

                                    if (currentGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y > 0 &&
                                        lastGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y <= 0 ||
                                        currentGamePadState[(int)controllingPlayer[0]].DPad.Up == ButtonState.Pressed &&
                                        lastGamePadState[(int)controllingPlayer[0]].DPad.Up == ButtonState.Released ||
                                        currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Up) == true &&
                                        lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.Up) == true)
                                    {
                                        if (sfxON)
                                            Sounds.PlaySound("navigate");

                                        mainMenuCurrentSelection -= 1;
                                        if (mainMenuCurrentSelection > maxChoice)
                                            mainMenuCurrentSelection = minChoice;
                                        if (mainMenuCurrentSelection < minChoice)
                                            mainMenuCurrentSelection = maxChoice;
                                    }
                                    #endregion
                                }
                            }
                            break;

                        #endregion

                        #region Controller Selection
                        case GameState.GetControllingPlayer:
                            {
                                okToFire = false;

                                // If hsc_ is set on arrival, the global TextManager is disposed
                                // and a new one is added to Components before hsc_ is disposed and
                                // cleared.
                                if (hsc_ != null)
                                {
                                    TextManager.Global.Dispose();
                                    Components.Add(new TextManager(this));

                                    hsc_.Dispose();
                                    hsc_ = null;
                                }

                                #region Obtain Controlling Player
                                // Any of the four pads or keyboard slots can claim control with a
                                // fresh A; the first match in index order wins and the loop stops.
                                // The last pair of tests checks the current controlling keyboard
                                // slot on every pass, so a keyboard A there sets controllingPlayer
                                // to 0, the first index tried.
                                for (int j = 0; j < currentGamePadState.Length; j++)
                                {
                                    if (currentGamePadState[j].Buttons.A == ButtonState.Pressed &&
                                        lastGamePadState[j].Buttons.A == ButtonState.Released ||
                                        currentKeyboardState[j].IsKeyDown(Keys.A) == true &&
                                        lastKeyboardState[j].IsKeyUp(Keys.A) == true ||
                                        currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.A) == true &&
                                        lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.A) == true)
                                    {
                                        controllingPlayer[0] = (PlayerIndex)j;

                                        // The storage manager is created and its events hooked
                                        // only once. storageOpen stays true afterwards, so
                                        // returning to this screen does not add a second manager.
                                        if (!storageOpen)
                                        {

                                            storageOpen = true;

                                            deviceManager = new StorageDeviceManager(this);

                                            Components.Add(deviceManager);
                                            deviceManager.DeviceSelectorCanceled += new EventHandler<StorageDeviceEventArgs>(DeviceSelectorCanceled);
                                            deviceManager.DeviceDisconnected += new EventHandler<StorageDeviceEventArgs>(DeviceDisconnected);
                                            // When a device is selected, a new TextManager and a
                                            // HighscoreComponent keyed by the string shown are
                                            // added to Components, online scores are initialised,
                                            // the list is rebuilt and the component's device
                                            // selector is set up.
                                            deviceManager.DeviceSelected += delegate(object s, EventArgs e)
                                            {
                                                storageOpen = true;

                                                Components.Add(new TextManager(this));

                                                HighscoreComponent highscores = new HighscoreComponent(this,
                                                    null,
                                                    "RocketEPISODE1");
                                                Components.Add(highscores);
                                                InitOnlineHighscores();
                                                Rebuild();
                                                HighscoreComponent.Global.InitDeviceSelector();
                                            };
                                            deviceManager.PromptForDevice();

                                        }
                                        break;
                                    }
                                }
                                #endregion

                                // This test uses controllingPlayer after the loop has run, so the
                                // same press that chose a pad also moves on to MainMenu in the
                                // same call. The last two lines repeat the keyboard test.
                                if (currentGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.A) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.A) == true ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.A) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.A) == true)
                                {
                                    if (sfxON)
                                        Sounds.PlaySound("click_2");

                                    menuTexture = null;
                                    CurrentGameState = GameState.MainMenu;


                                    // PromptForDevice runs again here, after the call made when
                                    // the manager was created.
                                    deviceManager.PromptForDevice();

                                    // A name still equal to the default built from the index opens
                                    // the sign-in guide. For index 1 that default is "Player2".
                                    int player = (int)controllingPlayer[0];
                                    if (playerName[player] == String.Format("Player{0}", player + 1))
                                        Guide.ShowSignIn(1, true);
                                }
                            }

                            break;
                        #endregion

                        #region Credits
                        case GameState.Credits:
                            {

                                okToFire = false;
                                // B leaves the credits for the main menu, resetting the selection
                                // and setting up the menu song only when music is on.
                                if (currentGamePadState[(int)controllingPlayer[0]].Buttons.B == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].Buttons.B == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.B) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.B) == true)
                                {
                                    if (sfxON)
                                        Sounds.PlaySound("click_3");
                                    menuTexture = null;
                                    CurrentGameState = GameState.MainMenu;
                                    mainMenuCurrentSelection = 0;

                                    MusicReady = false;
                                    MusicPlaying = false;
                                    if (musicON)
                                    {
                                        BackgroundMusic = Content.Load<Song>(@"Music\MenuSong");
                                        MediaPlayer.Play(BackgroundMusic);
                                        MediaPlayer.Pause();
                                        MusicReady = true;
                                    }
                                }
                            }
                            break;
                        #endregion

                        #region Confirm Score Reset
                        case GameState.ConfirmScoreReset:
                            {

                                okToFire = false;
                                // Space appears in both this test and the cancel test below. A
                                // Space press therefore runs the chosen option and is then also
                                // taken as a cancel back to HighScores.
                                if (currentGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.A) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.A) == true ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Space) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.Space) == true)
                                {
                                    switch (mainMenuCurrentSelection)
                                    {
                                        case 0:
                                            // In trial mode without windowsPurchased, choice 0
                                            // does nothing and the screen stays open.
                                            if ((!Guide.IsTrialMode) || windowsPurchased == true)
                                            {
                                                if (sfxON)
                                                    Sounds.PlaySound("click_2");

                                                hsc_.ClearHighscores();

                                                // make sure deletion has completed
                                                // before updating GUI.
                                                while (hsc_.SaveSoon)
                                                {
                                                    // hsc_.Update is called in place until SaveSoon
                                                    // turns false, blocking this call until the clear
                                                    // has been saved, so that Rebuild lists the emptied
                                                    // table.
                                                    hsc_.Update(gameTime);
                                                }
                                                Rebuild();

                                                menuTexture = null;
                                                CurrentGameState = GameState.HighScores;
                                            }
                                            break;

                                        case 1:
                                            if (sfxON)
                                                Sounds.PlaySound("click_3");
                                            menuTexture = null;
                                            // Cancelling returns to the score list with nothing
                                            // cleared.
                                            CurrentGameState = GameState.HighScores;
                                            break;
                                    }
                                    mainMenuCurrentSelection = 0;
                                }
                                if (currentGamePadState[(int)controllingPlayer[0]].Buttons.B == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].Buttons.B == ButtonState.Released ||
                                    currentGamePadState[(int)controllingPlayer[0]].Buttons.Back == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].Buttons.Back == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.B) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.B) == true ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Space) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.Space) == true)
                                {
                                    if (sfxON)
                                        Sounds.PlaySound("click_3");

                                    menuTexture = null;
                                    CurrentGameState = GameState.HighScores;
                                    mainMenuCurrentSelection = 0;
                                }

                                time = gameTime.TotalGameTime.TotalSeconds;
                                pulsate = (float)Math.Sin(time * 6) + 1;
                                mainMenuSelectionScale = textscale + pulsate * 0.05f;

                                #region Menu Controls
                                // Two choices with a fixed 0 to 1 wrap, the same pattern as the
                                // other yes/no screens.
                                if (currentGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y < 0 &&
                                    lastGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y >= 0 ||
                                    currentGamePadState[(int)controllingPlayer[0]].DPad.Down == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].DPad.Down == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Down) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.Down) == true)
                                {
                                    if (sfxON)
                                        Sounds.PlaySound("navigate");

                                    mainMenuCurrentSelection += 1;
                                    if (mainMenuCurrentSelection > 1)
                                        mainMenuCurrentSelection = 0;
                                    if (mainMenuCurrentSelection < 0)
                                        mainMenuCurrentSelection = 1;
                                }

                                if (currentGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y > 0 &&
                                    lastGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y <= 0 ||
                                    currentGamePadState[(int)controllingPlayer[0]].DPad.Up == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].DPad.Up == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Up) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.Up) == true)
                                {
                                    if (sfxON)
                                        Sounds.PlaySound("navigate");

                                    mainMenuCurrentSelection -= 1;
                                    if (mainMenuCurrentSelection > 1)
                                        mainMenuCurrentSelection = 0;
                                    if (mainMenuCurrentSelection < 0)
                                        mainMenuCurrentSelection = 1;
                                }
                                #endregion
                            }
                            break;
                        #endregion

                        #region Stage Select Screen
                        case GameState.StageSelectScreen:
                            {
                                okToFire = false;

                                // The selection pulse is computed before input so that it applies
                                // whether or not a stage is chosen.
                                time = gameTime.TotalGameTime.TotalSeconds;
                                pulsate = (float)Math.Sin(time * 6) + 1;
                                mainMenuSelectionScale = textscale + pulsate * 0.05f;

                                #region Menu Controls
                                if (currentGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y < 0 &&
                                    lastGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y >= 0 ||
                                    currentGamePadState[(int)controllingPlayer[0]].DPad.Down == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].DPad.Down == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Down) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.Down) == true)
                                {
                                    // Row and column change by one per edge and are clamped below
                                    // rather than wrapped.
                                    currentRow += 1;
                                }

                                if (currentGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y > 0 &&
                                    lastGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.Y <= 0 ||
                                    currentGamePadState[(int)controllingPlayer[0]].DPad.Up == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].DPad.Up == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Up) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.Up) == true)
                                {
                                    currentRow -= 1;
                                }

                                if (currentGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.X < 0 &&
                                    lastGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.X >= 0 ||
                                    currentGamePadState[(int)controllingPlayer[0]].DPad.Left == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].DPad.Left == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Left) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.Left) == true)
                                {
                                    currentCol -= 1;
                                }

                                if (currentGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.X > 0 &&
                                    lastGamePadState[(int)controllingPlayer[0]].ThumbSticks.Left.X <= 0 ||
                                    currentGamePadState[(int)controllingPlayer[0]].DPad.Right == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].DPad.Right == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Right) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.Right) == true)
                                {
                                    currentCol += 1;
                                }

                                // The grid has 5 columns and 4 rows, and selectedLevel = 5 × row +
                                // col, capped at 18. Example: row 2, column 1 gives 11; row 3,
                                // column 4 gives 19, which becomes 18.
                                currentCol = (int)MathHelper.Clamp(currentCol, 0, 4);
                                currentRow = (int)MathHelper.Clamp(currentRow, 0, 3);
                                selectedLevel = (5 * currentRow + currentCol);
                                selectedLevel = (int)MathHelper.Clamp(selectedLevel, 0, 18);

                                #endregion

                                // Keyboard A or pad Start confirm. Pad A is not checked here.
                                if ((currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.A) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.A) == true) ||
                                    (currentGamePadState[(int)controllingPlayer[0]].IsButtonDown(Buttons.Start) == true &&
                                    lastGamePadState[(int)controllingPlayer[0]].Buttons.Start == ButtonState.Released))
                                {
                                    // Trial mode requires the stage to be listed in
                                    // unlockedDemoStages. The full version allows any stage up to
                                    // CurrentLevel. A valid choice sets startingFromStageSelect,
                                    // which makes WinStage skip its bonus, and ends any story.
                                    if (Guide.IsTrialMode == true)
                                    {
                                        bool validSelection = false;

                                        for (int u = 0; u < unlockedDemoStages.Length; u++)
                                        {
                                            if (unlockedDemoStages[u] == selectedLevel)
                                            {
                                                validSelection = true;
                                                break;
                                            }
                                        }

                                        if (validSelection == true)
                                        {
                                            CurrentLevel = selectedLevel;
                                            CurrentGameState = GameState.Play;
                                            startingFromStageSelect = true;
                                            if (curStory != null)
                                            {
                                                curStory.done = true;
                                                curStory = null;
                                            }
                                            // This break leaves the switch, so the back test below
                                            // does not run on the same call.
                                            break;
                                        }
                                    }
                                    else //full version
                                    {
                                        // Any stage from 0 up to the furthest level reached can be
                                        // replayed. A higher stage is ignored with no sound.
                                        if (CurrentLevel >= selectedLevel)
                                        {
                                            CurrentLevel = selectedLevel;
                                            CurrentGameState = GameState.Play;
                                            startingFromStageSelect = true;
                                            if (curStory != null)
                                            {
                                                curStory.done = true;
                                                curStory = null;
                                            }
                                            break;
                                        }
                                    }
                                }

                                // Escape, keyboard B or pad Back return to the main menu, with the
                                // menu song set up when music is on.
                                if ((currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.Escape) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.Escape) == true) ||
                                    (currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.B) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.B) == true) ||
                                    (currentGamePadState[(int)controllingPlayer[0]].IsButtonDown(Buttons.Back) == true &&
                                    lastGamePadState[(int)controllingPlayer[0]].Buttons.Back == ButtonState.Released))
                                {
                                    if (sfxON)
                                        Sounds.PlaySound("click_3");
                                    menuTexture = null;
                                    CurrentGameState = GameState.MainMenu;
                                    mainMenuCurrentSelection = 0;

                                    MusicReady = false;
                                    MusicPlaying = false;
                                    if (musicON)
                                    {
                                        BackgroundMusic = Content.Load<Song>(@"Music\MenuSong");
                                        MediaPlayer.Play(BackgroundMusic);
                                        MediaPlayer.Pause();
                                        MusicReady = true;
                                    }
                                }

                            }
                            break;
                        #endregion


                        #region Extra stages screen

                        case GameState.ExtrasScreen:
                            {

                                // B here calls Exit, ending the game. No other input is read on
                                // this screen.
                                if (currentGamePadState[(int)controllingPlayer[0]].Buttons.B == ButtonState.Pressed &&
                                    lastGamePadState[(int)controllingPlayer[0]].Buttons.B == ButtonState.Released ||
                                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.B) == true &&
                                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.B) == true)
                                {
                                    if (sfxON)
                                        Sounds.PlaySound("click_2");
                                    Exit();
                                }

                            }
                            break;
                        #endregion
                    }

                }
            }

            if (baseTutorialOpen)
            {
                // Checked after the state loop. While the tutorial is open, this is the only input
                // read, and a fresh A closes it.
                if (currentGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Pressed &&
                    lastGamePadState[(int)controllingPlayer[0]].Buttons.A == ButtonState.Released ||
                    currentKeyboardState[(int)controllingPlayer[0]].IsKeyDown(Keys.A) == true &&
                    lastKeyboardState[(int)controllingPlayer[0]].IsKeyUp(Keys.A) == true)
                {
                    if (sfxON)
                        Sounds.PlaySound("click_2");

                    baseTutorialOpen = false;
                }
            }

            #region last input state var update

            // Runs last so that every edge test in this call compared against the previous call.
            // The arrays are assigned by reference, but new arrays are built at the top of each
            // call, so the saved snapshot is never overwritten in place.
            lastGamePadState = currentGamePadState;
            lastKeyboardState = currentKeyboardState;

            #endregion
        }

    }
}
