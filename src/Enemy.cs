/*
 * Builds each enemy from a type byte and moves, shields, fires and damages it once per frame. The
 * constructor fills in the sprite indices, health, score value, speed, weapon and animation for
 * the given type. Update needs RocketXNA.sprites to be loaded, because it reads them by index. It
 * bounces the enemy inside RocketXNA.safeBounds and drags any body segments behind it, then
 * rebuilds the transform and rect that the collision tests use. It then adds its own shots to the
 * shared RocketXNA.bullets list and takes hits from the player bullets in that same list.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace RocketXNA
{
    public class Enemy
    {
        /// <summary>
        /// While Invincible, hits on the body still set damageTimer and count as hits but take no
        /// health; only Update changes this mode.
        /// </summary>
        public enum enemyModes
        {
            Normal,
            Invincible
        }

        /// <summary>
        /// One generator shared by every enemy. It picks between the two bullet types and staggers
        /// the time to the next shot.
        /// </summary>
        private static Random random = new Random();

        public string Impact_SoundEffectName = @"Ship_Hit_1";
        public string Death_SoundEffectName = @"Ship_Explode_2";

        public byte enemyType;
        public Vector2 Position;
        public float Rotation;
        public float Scale = 1.0f;
        public int SpriteRef;
        /// <summary>
        /// Most types leave this at 0, and the end of the constructor then copies SpriteRef into
        /// it.
        /// </summary>
        public int SpriteRefinv;
        public Matrix transform;
        public Rectangle rect;
        public float Health;
        /// <summary>
        /// Every type keeps MaxHealth at 15, so a hit's damage does not depend on the type: a
        /// Strength of 10 takes 1.5 health, and a type 0 enemy (Health 3) dies after two such hits.
        /// </summary>
        public float MaxHealth = 15;
        public int value;
        public float Speed;
        /// <summary>
        /// These signs (+1 or -1) multiply Speed. Update flips them at the edges of the safe area.
        /// </summary>
        public int xDir = 1;
        public int yDir = 1;
        public enemyModes currentMode = enemyModes.Normal;
        /// <summary>
        /// Only the RedfinalBoss type adds time to this; it drives that boss's shield cycle.
        /// </summary>
        public float modeTimer;
        /// <summary>
        /// A hit sets this to 0.2, and Update counts it down by elapsed.
        /// </summary>
        public float damageTimer;
        /// <summary>
        /// Only type 4 creates this list; for every other type it stays null, and Update skips the
        /// segment and shield steps.
        /// </summary>
        public List<body_segment> segments;

        //weapons
        public int bulletType = -1;
        /// <summary>
        /// When set, each shot has an even chance of using this type instead of bulletType.
        /// </summary>
        public int bulletType2 = -1;
        /// <summary>
        /// This is the time that must build up in timeSinceLastFire before the next shot, in the
        /// same units as elapsed.
        /// </summary>
        public float fireRate;
        public float timeSinceLastFire;

        //animation
        public int animationIndex;
        public int animationFrameCount;
        public string animationName = "";
        public int animationFramesPerSecond = 20;
        public Vector2 animationPosition = new Vector2();

        /// <summary>
        /// An unknown type falls to default. It keeps SpriteRef 0, zero Health and Speed, and
        /// bulletType -1, so it never fires.
        /// </summary>
        public Enemy(byte EnemyType)
        {
            enemyType = EnemyType;
            switch (EnemyType)
            {
                case 0: //red, slow
                    {
                        SpriteRef = 0;
                        SpriteRefinv = 33;
                        Health = 3;
                        value = 100;
                        Speed = 1.5f;
                        bulletType = 0;
                        fireRate = 2.5f;
                        break;
                    }
                case 1: //blue, fast, follows the player
                    {
                        animationName = "Enemy2Animation1";
                        animationFrameCount = 4;
                        animationFramesPerSecond = 8;
                        SpriteRef = 1;
                        Health = 2;
                        value = 150;
                        Speed = 3.5f;
                        bulletType = 1;
                        fireRate = 2f;
                        break;
                    }
                case 2: //purple, zig-zags
                    {
                        SpriteRef = 8;
                        Health = 4;
                        value = 200;
                        Speed = 2.5f;
                        bulletType = 3;
                        fireRate = 3f;
                        break;
                    }
                case 3: //green, spins
                    {
                        animationName = "Enemy4Animation1";
                        animationFrameCount = 4;
                        animationFramesPerSecond = 8;
                        SpriteRef = 9;
                        Health = 4;
                        value = 200;
                        Speed = 2f;
                        bulletType = 7;
                        fireRate = 2.5f;
                        break;
                    }
                case 4: //Triangle Boss, shielded by its segments
                    {
                        animationName = "Boss1Animation1";
                        animationFrameCount = 6;
                        animationFramesPerSecond = 10;
                        SpriteRef = 12;
                        SpriteRefinv = 34;
                        Health = 15;
                        value = 5000;
                        Speed = 1f;
                        bulletType = 1;
                        fireRate = 1.5f;
                        Death_SoundEffectName = @"BombExplosion";

                        segments = new List<body_segment>();
                        // The segment boss gets five segments, each using sprite 17 with Health 5.
                        for (int i = 0; i < 5; i++)
                        {
                            body_segment segment = new body_segment();
                            segment.SpriteRef = 17;
                            segment.Health = 5;
                            segments.Add(segment);
                        }
                        break;
                    }
                case 5: //Square Boss
                    {
                        SpriteRef = 14;
                        Health = 15;
                        value = 6000;
                        Speed = 2f;
                        bulletType = 5;
                        fireRate = 0.8f;
                        Death_SoundEffectName = @"BombExplosion";
                        break;
                    }
                case 6: //Pentagon Boss
                    {
                        animationName = "Boss3Animation1";
                        animationFrameCount = 6;
                        animationFramesPerSecond = 10;
                        SpriteRef = 16;
                        Health = 15;
                        value = 8000;
                        Speed = 1.5f;
                        bulletType = 2;
                        fireRate = 1.2f;
                        Death_SoundEffectName = @"BombExplosion";
                        break;
                    }
                case 7: //blue mine, drops bombs
                    {
                        SpriteRef = 19;
                        Health = 5;
                        value = 250;
                        Speed = 0.75f;
                        bulletType = 11;
                        fireRate = 4f;
                        break;
                    }
                case 8: //purple mine
                    {
                        SpriteRef = 20;
                        Health = 5;
                        value = 250;
                        Speed = 0.75f;
                        bulletType = 8;
                        fireRate = 3f;
                        break;
                    }
                case 9: //green mine
                    {
                        SpriteRef = 21;
                        Health = 5;
                        value = 250;
                        Speed = 0.75f;
                        bulletType = 6;
                        fireRate = 3f;
                        break;
                    }
                case 10: //Hexagon Boss, beams and bombs
                    {
                        SpriteRef = 43;
                        SpriteRefinv = 44;
                        Health = 15;
                        value = 10000;
                        Speed = 2f;
                        bulletType = 12;
                        bulletType2 = 11;
                        fireRate = 0.8f;
                        Death_SoundEffectName = @"BombExplosion";
                        break;
                    }
                case 11: //scrolling stage enemy, moves the way the level map says
                    {
                        SpriteRef = 0;
                        Health = 3;
                        value = 150;
                        Speed = 1f;
                        bulletType = 0;
                        fireRate = 3f;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            // For example, type 1 never sets SpriteRefinv, so it ends up as 1, the same as
            // SpriteRef.
            if (SpriteRefinv == 0)
                SpriteRefinv = SpriteRef;
        }

        public void Update(float elapsed)
        {
            Rectangle safeBounds = RocketXNA.safeBounds;
            Sprite sprite = RocketXNA.sprites[SpriteRef];

            if (damageTimer > 0)
                damageTimer -= elapsed;

            #region Movement
            // Only the first player is chased, and only along X: the sign of xDir points toward
            // that player.
            if (enemyType == (byte)RocketXNA.enemyTypes.blueFast && RocketXNA.players.Count > 0)
            {
                //head for the player
                xDir = (RocketXNA.players[0].Position.X < Position.X) ? -1 : 1;
            }
            if (enemyType == (byte)RocketXNA.enemyTypes.greenSpinner)
            {
                Rotation += 4 * elapsed;
            }

            // The step does not depend on elapsed: Speed 2 moves 2 pixels across and 1 pixel
            // vertically on each call.
            Position.X += xDir * Speed;
            Position.Y += yDir * Speed * 0.5f;

            // The half sizes come from the unrotated texture times Scale. They keep the whole
            // sprite inside the left and right edges, and touching an edge turns xDir around.
            float halfWidth = sprite.texture.Width * Scale / 2;
            float halfHeight = sprite.texture.Height * Scale / 2;
            if (Position.X < safeBounds.Left + halfWidth)
            {
                Position.X = safeBounds.Left + halfWidth;
                xDir = 1;
            }
            if (Position.X > safeBounds.Right - halfWidth)
            {
                Position.X = safeBounds.Right - halfWidth;
                xDir = -1;
            }

            //on stages that do not scroll, stay in the upper half of the screen
            if (RocketXNA.currentLevelType != RocketXNA.levelType.Scrolling)
            {
                // Passing the middle line turns the enemy upward. It turns down again near the top
                // only if it is already moving up, so an enemy entering from above keeps
                // descending.
                if (Position.Y > safeBounds.Top + safeBounds.Height / 2)
                    yDir = -1;
                if (Position.Y < safeBounds.Top + halfHeight && yDir == -1)
                    yDir = 1;
            }

            //segments follow the head, each one behind the one before, the first just outside the head
            if (segments != null)
            {
                for (int i = 0; i < segments.Count; i++)
                {
                    // The first segment follows the head at halfWidth + 24; each later one follows
                    // the segment before it at 32. Each segment is put exactly that far back along
                    // its current line to its leader, so the chain trails without slack.
                    Vector2 leader = (i == 0) ? Position : segments[i - 1].Position;
                    float spacing = (i == 0) ? halfWidth + 24 : 32;
                    Vector2 toLeader = leader - segments[i].Position;
                    if (toLeader.Length() != spacing)
                    {
                        toLeader.Normalize();
                        segments[i].Position = leader - toLeader * spacing;
                    }
                    segments[i].Rotation += 2 * elapsed;
                    if (segments[i].damageTimer > 0)
                        segments[i].damageTimer -= elapsed;

                    Sprite s = RocketXNA.sprites[segments[i].SpriteRef];
                    // The order matters: move the sprite's origin to zero, then scale, then
                    // rotate, then move to Position. This is the same order used for the head
                    // below.
                    segments[i].enemyTransform = Matrix.CreateTranslation(new Vector3(-s.origin, 0.0f)) *
                        Matrix.CreateScale(segments[i].Scale) *
                        Matrix.CreateRotationZ(segments[i].Rotation) *
                        Matrix.CreateTranslation(new Vector3(segments[i].Position, 0.0f));
                    // This axis-aligned box around the transformed texture allows a cheap
                    // rectangle test before the pixel test.
                    segments[i].enemyRectangle = RocketXNA.CalculateBoundingRectangle(
                        new Rectangle(0, 0, s.texture.Width, s.texture.Height), segments[i].enemyTransform);
                }
            }

            transform = Matrix.CreateTranslation(new Vector3(-sprite.origin, 0.0f)) *
                Matrix.CreateScale(Scale) *
                Matrix.CreateRotationZ(Rotation) *
                Matrix.CreateTranslation(new Vector3(Position, 0.0f));
            rect = RocketXNA.CalculateBoundingRectangle(new Rectangle(0, 0, sprite.texture.Width, sprite.texture.Height), transform);
            #endregion

            #region Shield
            //the segmented boss cannot be hurt while it has segments, the final boss drops its guard now and then
            if (segments != null)
            {
                // The boss stays invincible as long as the list holds any segment.
                currentMode = (segments.Count > 0) ? enemyModes.Invincible : enemyModes.Normal;
            }
            else if (enemyType == (byte)RocketXNA.enemyTypes.RedfinalBoss)
            {
                modeTimer += elapsed;
                // The cycle lasts 8: the shield is down only while modeTimer % 8 is at least 6. So
                // modeTimer 7 gives Normal, and 9 (9 % 8 = 1) gives Invincible.
                currentMode = (modeTimer % 8 >= 6) ? enemyModes.Normal : enemyModes.Invincible;
            }
            #endregion

            #region Weapons
            timeSinceLastFire += elapsed;
            // The enemy fires only while its centre is vertically inside the safe area, so enemies
            // still above the screen hold fire.
            if (bulletType != -1 && timeSinceLastFire >= fireRate
                && Position.Y > safeBounds.Top && Position.Y < safeBounds.Bottom)
            {
                int type = (bulletType2 != -1 && random.Next(2) == 0) ? bulletType2 : bulletType;
                Bullet bullet = new Bullet((byte)type, Bullet.bullet_owner.enemy);
                bullet.Position = Position;
                bullet.Scale = Scale;
                RocketXNA.bullets.Add(bullet);
                // The timer restarts at a random value between -fireRate/2 and 0. With fireRate 2
                // and NextDouble 0.5 it starts at -0.5, so the next shot comes 2.5 later.
                timeSinceLastFire = (float)random.NextDouble() * -fireRate * 0.5f;
            }
            #endregion

            #region Damage
            // Enemy bullets are skipped. The segments are tested before the body, so one bullet
            // never damages both.
            for (int i = 0; i < RocketXNA.bullets.Count; i++)
            {
                Bullet bullet = RocketXNA.bullets[i];
                if (bullet.bulletOwner != Bullet.bullet_owner.player)
                    continue;

                bool hit = false;
                // A bomb is never removed here, so it deals damage again on every call while the
                // enemy stays inside its blast. It still counts as a hit only once.
                if (bullet.isBomb)
                {
                    //bombs hurt everything in their blast radius while they explode
                    if (bullet.bombExploding && Vector2.Distance(bullet.Position, Position) <= bullet.bombRadius)
                    {
                        if (currentMode == enemyModes.Normal)
                            DecreaseShields(bullet.Strength);
                        damageTimer = 0.2f;
                        CountHit(bullet);
                    }
                    continue;
                }

                if (segments != null)
                {
                    foreach (body_segment segment in segments)
                    {
                        Sprite s = RocketXNA.sprites[segment.SpriteRef];
                        // The cheap rectangle overlap runs first; IntersectPixels runs only when
                        // the rectangles meet.
                        if (bullet.rect.Intersects(segment.enemyRectangle) &&
                            RocketXNA.IntersectPixels(segment.enemyTransform, s.texture.Width, s.texture.Height, s.textureData,
                            bullet.transform, RocketXNA.sprites[bullet.SpriteRef].texture.Width, RocketXNA.sprites[bullet.SpriteRef].texture.Height, RocketXNA.sprites[bullet.SpriteRef].textureData))
                        {
                            // Damage to a segment does not depend on currentMode.
                            segment.DecreaseShields(bullet.Strength);
                            segment.damageTimer = 0.2f;
                            hit = true;
                            // One bullet hits at most one segment.
                            break;
                        }
                    }
                }

                // The body is tested only if no segment took the bullet.
                if (!hit && bullet.rect.Intersects(rect) &&
                    RocketXNA.IntersectPixels(transform, sprite.texture.Width, sprite.texture.Height, sprite.textureData,
                    bullet.transform, RocketXNA.sprites[bullet.SpriteRef].texture.Width, RocketXNA.sprites[bullet.SpriteRef].texture.Height, RocketXNA.sprites[bullet.SpriteRef].textureData))
                {
                    if (currentMode == enemyModes.Normal)
                        DecreaseShields(bullet.Strength);
                    damageTimer = 0.2f;
                    hit = true;
                }

                if (hit)
                {
                    CountHit(bullet);
                    RocketXNA.particleSystems.Add(new ExplosionParticleSystem(bullet.Position, ExplosionParticleSystem.particleSystemType.impact_small));
                    if (RocketXNA.sfxON)
                        RocketXNA.Sounds.PlaySound(Impact_SoundEffectName);

                    // Stepping i back keeps the loop from skipping the bullet that moved down into
                    // slot i.
                    RocketXNA.bullets.RemoveAt(i);
                    i--;
                }
            }
            #endregion
        }

        /// <summary>
        /// A shot that hits is no longer a miss
        /// </summary>
        private void CountHit(Bullet bullet)
        {
            // The bulletCounted flag makes each bullet lower the first player's shotsMissed at
            // most once, even when a bomb hits several enemies.
            if (!bullet.bulletCounted && RocketXNA.players.Count > 0)
            {
                RocketXNA.players[0].shotsMissed--;
                bullet.bulletCounted = true;
            }
        }

        public void DecreaseShields(float percent)
        {
            // The argument is a percentage of MaxHealth: 20 takes 3 health. The clamp keeps Health
            // between 0 and MaxHealth, so a negative value heals but never past MaxHealth.
            float damage = MaxHealth * (percent / 100.0f);
            Health -= damage;
            Health = MathHelper.Clamp(Health, 0, MaxHealth);
        }
    }
}
