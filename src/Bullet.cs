/*
 * Defines a projectile whose stats come from a numeric type chosen in the constructor, which is
 * then moved and steered once per call to Update, plus static helpers that test two sprites for
 * overlap. The constructor sets the vertical direction from the owner. It then fills speed,
 * damage, sprite index, firing sound and bomb settings from a switch on the type. Update moves the
 * bullet, counts down bombs and sets them off by adding explosion particle systems to the shared
 * RocketXNA.particleSystems list, and steers homing types toward the nearest entry in the shared
 * enemies or players list. It then rebuilds transform and rect from the sprite at
 * RocketXNA.sprites[SpriteRef]. The static methods compare bounding rectangles and non-transparent
 * pixels, and compute world bounds for a transformed rectangle.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RocketXNA
{
    public class Bullet
    {
        /// <summary>
        /// Who fired the bullet. The constructor turns this into the vertical direction, and Update
        /// uses it to decide whether homing bullets search the enemies list or the players list.
        /// </summary>
        public enum bullet_owner
        {
            player,
            enemy
        }
        /// <summary>
        /// Firing sound cue name. Every type with a case except 11 overwrites it in the
        /// constructor, so type 11 and types without a case keep this initial value.
        /// </summary>
        public string Fire_SoundEffectName = @"Ship_Shoot_1";
        public string Explode_SoundEffectName = @"";

        public bullet_owner bulletOwner;
        /// <summary>
        /// Selects the stats in the constructor and the extra behaviour in Update: types 2, 3 and 4
        /// home, types 2 and 13 spin, and types 11 and 12 add explosion particle systems when their
        /// bomb timer runs out.
        /// </summary>
        public byte bulletType;
        public Vector2 Position;
        public float Rotation;
        public float Scale = 1.0f;
        /// <summary>
        /// Sign of the vertical step multiplied by Speed in Update. The constructor sets it to -1
        /// for player bullets and 1 for enemy bullets, so this initializer is always overwritten.
        /// </summary>
        public int yDir = -1;
        /// <summary>
        /// Index into RocketXNA.sprites. Update reads that sprite's origin and texture size on
        /// every call, so each type's value must be a valid index there.
        /// </summary>
        public int SpriteRef = 3;
        /// <summary>
        /// World transform and its axis-aligned bounds in rect, both rebuilt at the end of every
        /// Update. They hold default values until Update has run once.
        /// </summary>
        public Matrix transform;
        public Rectangle rect;
        public string name = "";
        public int Strength;
        public float Speed;
        /// <summary>
        /// Sign of the horizontal step. It starts at 0, so bullets travel straight up or down until
        /// homing in Update sets it to -1, 0 or 1.
        /// </summary>
        public int xDir;
        /// <summary>
        /// Set once a homing bullet is within 32 units horizontally of its target. After that,
        /// Update stops searching, and the bullet keeps xDir 0 and Rotation 0.
        /// </summary>
        public bool targetLock;
        public bool automaticFire;
        public float energyNeeded;
        public bool isBomb;
        /// <summary>
        /// Countdown reduced by 0.1 on each Update while above 0. A value of 15 lasts about 150
        /// updates and a value of 2 about 20 before the bomb starts exploding.
        /// </summary>
        public float bombTimer;
        public float bombRadius;
        /// <summary>
        /// Makes sure the explosion particle system is added only on the first Update after the
        /// timer has run out.
        /// </summary>
        public bool bombExploding;
        public bool bombExploded;
        public bool bulletCounted;

        //animation
        public int animationIndex;
        /// <summary>
        /// Only types 0 and 14 fill the animation fields in the constructor. The other types keep
        /// an empty animationName, zero frames and the default of 20 frames per second.
        /// </summary>
        public int animationFrameCount;
        public string animationName = "";
        public int animationFramesPerSecond = 20;
        public Vector2 animationPosition = new Vector2();

        /// <summary>
        /// Sets the direction from the owner, then copies the stats for BulletType from the switch.
        /// A type with no case keeps every field default, including Speed 0, so Update would never
        /// move it.
        /// </summary>
        public Bullet(byte BulletType, bullet_owner Owner)
        {
            bulletType = BulletType;
            bulletOwner = Owner;
            if (Owner == bullet_owner.player)
            {
                yDir = -1;
            }
            else
            {
                yDir = 1;
            }
            switch (BulletType)
            {
                case 0:
                    {
                        animationName = "Bullet1Animation1";
                        animationFrameCount = 4;
                        animationFramesPerSecond = 3;
                        name = @"Photon blast";
                        Fire_SoundEffectName = @"Ship_Shoot_1";
                        Speed = 3.5f;
                        Strength = 5;
                        SpriteRef = 3;
                        energyNeeded = 0;

                        break;
                    }
                case 1:
                    {
                        name = @"Venom";
                        Fire_SoundEffectName = @"Ship_Shoot_2";
                        Speed = 5f;
                        Strength = 15;
                        SpriteRef = 6;
                        energyNeeded = 2;

                        break;
                    }
                case 2:
                    {
                        name = @"Shocker";
                        Fire_SoundEffectName = @"Shot4";
                        Speed = 2f;
                        Strength = 25;
                        SpriteRef = 7;
                        energyNeeded = 5;

                        break;
                    }
                case 3:
                    {
                        name = @"Lightning bolt";
                        Fire_SoundEffectName = @"Shot3";
                        Speed = 7f;
                        Strength = 25;
                        SpriteRef = 11;
                        energyNeeded = 10;

                        break;
                    }
                case 4:
                    {
                        name = @"Dual plasma bolts";
                        Fire_SoundEffectName = @"Shot6";
                        Speed = 7f;
                        Strength = 30;
                        SpriteRef = 13;
                        energyNeeded = 7;

                        break;
                    }
                case 5:
                    {
                        name = @"Dual lasers";
                        Fire_SoundEffectName = @"Shot6";
                        Speed = 4f;
                        Strength = 40;
                        SpriteRef = 15;
                        energyNeeded = 10;

                        break;
                    }
                case 6:
                    {
                        name = @"Quad lasers";
                        Fire_SoundEffectName = @"Shot8";
                        Speed = 5f;
                        Strength = 20;
                        SpriteRef = 22;
                        energyNeeded = 10;

                        break;
                    }
                case 7:
                    {
                        name = @"Rings";
                        Fire_SoundEffectName = @"Shot5";
                        Speed = 6f;
                        Strength = 16;
                        SpriteRef = 27;
                        energyNeeded = 10;

                        break;
                    }
                case 8:
                    {
                        name = @"Dark matter";
                        Fire_SoundEffectName = @"Shot7";
                        Speed = 3f;
                        Strength = 10;
                        SpriteRef = 28;
                        energyNeeded = 10;

                        break;
                    }
                case 9:
                    {
                        name = @"Plasma beam";
                        Fire_SoundEffectName = @"Shot10";
                        Speed = 5f;
                        Strength = 17;
                        SpriteRef = 29;
                        energyNeeded = 10;

                        break;
                    }
                case 10:
                    {
                        name = @"Dots";
                        Fire_SoundEffectName = @"Shot9";
                        Speed = 4f;
                        Strength = 8;
                        SpriteRef = 30;
                        energyNeeded = 10;

                        break;
                    }
                // A bomb with no firing sound of its own: it starts exploding after its timer of
                // 15 runs down and then adds a small bomb explosion.
                case 11:
                    {
                        name = @"Bomb1";
                        Speed = 2f;
                        Strength = 45;
                        SpriteRef = 36;
                        energyNeeded = 10;
                        isBomb = true;
                        bombRadius = 150;
                        bombTimer = 15;

                        break;
                    }
                case 12:
                    {
                        name = @"Beam";
                        Fire_SoundEffectName = @"Shot11";
                        // A new Random per bullet gives a Speed in the range [10.5, 11.5), because
                        // NextDouble returns a value from 0 up to but not including 1.
                        Random r = new Random();
                        Speed = 10.5f + (float)r.NextDouble();
                        Strength = 40;
                        SpriteRef = 40;
                        energyNeeded = 1;
                        // Rotation is only fed into the transform, so the 135 degrees turn the
                        // sprite but not its path, which still follows xDir and yDir.
                        Rotation = MathHelper.ToRadians(135);
                        isBomb = true;
                        bombRadius = 150;
                        // With bombTimer at 2, the beam adds its boss-beam explosion after about
                        // 20 updates.
                        bombTimer = 2;

                        break;
                    }
                case 13:
                    {
                        name = @"Cutters";
                        Fire_SoundEffectName = @"Shot12";
                        Speed = 5f;
                        Strength = 15;
                        SpriteRef = 45;
                        energyNeeded = 3;

                        break;
                    }
                case 14:
                    {
                        animationName = "Bullet2Animation1";
                        animationFrameCount = 4;
                        animationFramesPerSecond = 5;
                        name = @"Plasma Orb";
                        Fire_SoundEffectName = @"Shot4";
                        Speed = 7.5f;
                        Strength = 8;
                        SpriteRef = 64;
                        energyNeeded = 2.5f;

                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        public void Update()
        {
            // Moves first, using the xDir chosen by the previous Update, so a steering change
            // takes effect one call later. Example: Speed 5, xDir 1 and yDir -1 move by (5, -5),
            // about 7.07 units diagonally.
            Position += new Vector2(Speed * xDir, Speed * yDir);
            bool doAutoTargeting = false;
            // Bomb phase. The timer counts down while positive; on the first call with the timer
            // at or below 0, types 11 and 12 add their explosion, and any other type with isBomb
            // set only sets bombExploding. The position update above still runs after the
            // explosion starts.
            if (isBomb)
            {
                if (bombTimer > 0)
                {
                    bombTimer -= 0.1f;
                }
                else
                {
                    if (!bombExploding)
                    {
                        switch (bulletType)
                        {
                            case 11:
                                {
                                    RocketXNA.particleSystems.Add(new ExplosionParticleSystem(Position, ExplosionParticleSystem.particleSystemType.bomb_small));
                                    break;
                                }
                            case 12:
                                {
                                    RocketXNA.particleSystems.Add(new ExplosionParticleSystem(Position, ExplosionParticleSystem.particleSystemType.boss_beam));
                                    break;
                                }
                        }
                        bombExploding = true;
                    }
                }
            }
            // Extras per type: types 2 and 13 add 10 to Rotation on every call, which only spins
            // the sprite, and types 2, 3 and 4 turn on homing.
            switch (bulletType)
            {
                case 2:
                    {
                        Rotation += 10;
                        doAutoTargeting = true;
                        break;
                    }
                case 3:
                    {
                        doAutoTargeting = true;
                        break;
                    }
                case 4:
                    {
                        doAutoTargeting = true;
                        break;
                    }
                case 13:
                    {
                        Rotation += 10;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            // Because dist starts at 1000, only targets closer than 1000 units can be selected.
            // The chosen target must then also be within minRadius (256) before the bullet steers.
            double dist = 1000;
            double minRadius = 256;
            if (doAutoTargeting)
            {
                // The else below belongs to the inner owner check, so enemy bullets search the
                // players list. Both branches run only while RocketXNA.enemies is non-empty and no
                // lock is held.
                if (RocketXNA.enemies.Count > 0 && targetLock == false)
                    if (bulletOwner == bullet_owner.player)
                    {
                        int selection = -1;
                        // Linear search for the nearest enemy. Because the comparison is strict,
                        // the earlier index wins when two distances are equal.
                        for (int i = 0; i < RocketXNA.enemies.Count; i++)
                        {
                            float d = Vector2.Distance(Position, RocketXNA.enemies[i].Position);
                            if (d < dist)
                            {
                                dist = d;
                                selection = i;
                            }
                        }

                        if (selection != -1)
                        {
                            // More than 32 units left of the target sets xDir 1 and +35 degrees,
                            // more than 32 units right sets xDir -1 and -35 degrees, and strictly
                            // within 32 locks on and flies straight. Example: with the bullet at X
                            // 100 and the enemy at X 200, 100 < 168 so xDir becomes 1; once X
                            // passes 168 the third test locks on. At exactly 32 units away no test
                            // matches, and the previous direction stays.
                            if (dist <= minRadius)
                            {
                                if (Position.X < RocketXNA.enemies[selection].Position.X - 32)
                                {
                                    Rotation = MathHelper.ToRadians(35);
                                    xDir = 1;
                                }
                                if (Position.X > RocketXNA.enemies[selection].Position.X + 32)
                                {
                                    Rotation = -MathHelper.ToRadians(35);
                                    xDir = -1;
                                }
                                if (Position.X > RocketXNA.enemies[selection].Position.X - 32
                                    && Position.X < RocketXNA.enemies[selection].Position.X + 32)
                                {
                                    Rotation = 0;
                                    xDir = 0;
                                    targetLock = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        int selection = -1;
                        // Mirror of the player branch for enemy-owned bullets: it picks the
                        // nearest player and uses the same 32-unit bands, with the rotation signs
                        // reversed.
                        for (int i = 0; i < RocketXNA.players.Count; i++)
                        {
                            float d = Vector2.Distance(Position, RocketXNA.players[i].Position);
                            if (d < dist)
                            {
                                dist = d;
                                selection = i;
                            }
                        }

                        if (selection != -1)
                        {
                            if (dist <= minRadius)
                            {
                                if (Position.X < RocketXNA.players[selection].Position.X - 32)
                                {
                                    Rotation = -MathHelper.ToRadians(35);
                                    xDir = 1;
                                }
                                if (Position.X > RocketXNA.players[selection].Position.X + 32)
                                {
                                    Rotation = MathHelper.ToRadians(35);
                                    xDir = -1;
                                }
                                if (Position.X > RocketXNA.players[selection].Position.X - 32
                                    && Position.X < RocketXNA.players[selection].Position.X + 32)
                                {
                                    Rotation = 0;
                                    xDir = 0;
                                    targetLock = true;
                                }
                            }
                        }
                    }
            }

            // XNA multiplies row vectors left to right. Each sprite point is shifted so the
            // sprite's origin sits at (0, 0), then scaled, rotated about that origin and finally
            // placed at Position.
            transform = Matrix.CreateTranslation(new Vector3(-RocketXNA.sprites[SpriteRef].origin, 0.0f)) *
             Matrix.CreateScale(Scale) *
             Matrix.CreateRotationZ(Rotation) *
             Matrix.CreateTranslation(new Vector3(Position, 0.0f));
            // rect covers the whole transformed texture, so it is larger than the unrotated sprite
            // whenever Rotation is not a multiple of 90 degrees.
            rect = CalculateBoundingRectangle(
                    new Rectangle(0, 0, RocketXNA.sprites[SpriteRef].texture.Width, RocketXNA.sprites[SpriteRef].texture.Height),
                    transform);
        }

        /// <summary>
        /// Determines if there is overlap of the non-transparent pixels between two sprites.
        /// </summary>
        /// <param name="rectangleA">Bounding rectangle of the first sprite.</param>
        /// <param name="dataA">Pixel color data of the first sprite.</param>
        /// <param name="rectangleB">Bounding rectangle of the second sprite.</param>
        /// <param name="dataB">Pixel color data of the second sprite.</param>
        /// <returns>True if non-transparent pixels overlap; false otherwise</returns>
        public static bool IntersectPixels(Rectangle rectangleA, Color[] dataA, Rectangle rectangleB, Color[] dataB)
        {
            // Find the bounds of the rectangle intersection
            int top = Math.Max(rectangleA.Top, rectangleB.Top);
            int bottom = Math.Min(rectangleA.Bottom, rectangleB.Bottom);
            int left = Math.Max(rectangleA.Left, rectangleB.Left);
            // If the rectangles do not overlap, then top >= bottom or left >= right, so the loops
            // never run and the method returns false.
            int right = Math.Min(rectangleA.Right, rectangleB.Right);

            // Check every point within the intersection bounds
            for (int y = top; y < bottom; y++)
            {
                for (int x = left; x < right; x++)
                {
                    // Get the color of both pixels at this point
                    Color colorA = dataA[(x - rectangleA.Left) +
                                         (y - rectangleA.Top) * rectangleA.Width];
                    // Each array is read row by row with its rectangle's Width as the stride, so
                    // each must hold Width * Height colors. For example, Left 10, Top 20 and Width
                    // 8 map world pixel (12, 21) to index 2 + 1 * 8 = 10. This overload ignores
                    // rotation and scale.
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
        /// Determines if there is overlap of the non-transparent pixels between two sprites.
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
        public static bool IntersectPixels(
                    Matrix transformA, int widthA, int heightA, Color[] dataA,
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
            // Example: if A is the identity and B is a translation by (5, 0), the A-to-B matrix
            // shifts by (-5, 0), so yPos starts at (-5, 0) and stepX is (1, 0), because
            // TransformNormal ignores translation.
            Vector2 stepY = Vector2.TransformNormal(Vector2.UnitY, transformAToB);

            // Calculate the top left corner of A in B's local space
            // This variable will be reused to keep track of the start of each row
            Vector2 yPos = Vector2.Transform(Vector2.Zero, transformAToB);

            // For each row of pixels in A
            for (int yA = 0; yA < heightA; yA++)
            {
                // Start at the beginning of the row
                Vector2 posInB = yPos;

                // For each pixel in this row
                for (int xA = 0; xA < widthA; xA++)
                {
                    // Round to the nearest pixel
                    int xB = (int)Math.Round(posInB.X);
                    // The loops visit all widthA * heightA pixels of A, even where B is far away.
                    // Math.Round defaults to rounding half to even, so 2.5 maps to 2 and 3.5 maps
                    // to 4.
                    int yB = (int)Math.Round(posInB.Y);

                    // If the pixel lies within the bounds of B
                    if (0 <= xB && xB < widthB &&
                        0 <= yB && yB < heightB)
                    {
                        // Get the colors of the overlapping pixels
                        Color colorA = dataA[xA + yA * widthA];
                        // dataA and dataB must be full row-major textures of widthA * heightA and
                        // widthB * heightB colors; pixels of A that land outside B are never
                        // compared.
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
                yPos += stepY;
            }

            // No intersection found
            return false;
        }

        // Given a rectangle and a transform, get the resulting bounds
        public static Rectangle CalculateBoundingRectangle(Rectangle rectangle,
                                                           Matrix transform)
        {
            // Get all four corners in local space
            Vector2 leftTop = new Vector2(rectangle.Left,
                                          rectangle.Top);
            Vector2 rightTop = new Vector2(rectangle.Right,
                                          rectangle.Top);
            Vector2 leftBottom = new Vector2(rectangle.Left,
                                          rectangle.Bottom);
            Vector2 rightBottom = new Vector2(rectangle.Right,
                                          rectangle.Bottom);

            // Transform all four corners into work space
            Vector2.Transform(ref leftTop, ref transform, out leftTop);
            // The by-reference overloads write each transformed corner back into the same
            // variable.
            Vector2.Transform(ref rightTop, ref transform, out rightTop);
            Vector2.Transform(ref leftBottom, ref transform, out leftBottom);
            Vector2.Transform(ref rightBottom, ref transform, out rightBottom);

            // Find the minimum and maximum extents of the rectangle in world space
            Vector2 min = Vector2.Min(Vector2.Min(leftTop, rightTop),
                                      Vector2.Min(leftBottom, rightBottom));
            // Example: a 16x16 texture with origin (8, 8) at Position (100, 50) and no rotation
            // spans (92, 42) to (108, 58), giving Rectangle(92, 42, 16, 16). Rotated 45 degrees,
            // its corners lie about 11.31 from the centre, so min is about (88.69, 38.69), and the
            // int casts, which truncate toward zero, give Rectangle(88, 38, 22, 22).
            Vector2 max = Vector2.Max(Vector2.Max(leftTop, rightTop),
                                      Vector2.Max(leftBottom, rightBottom));

            // Return that as a rectangle
            return new Rectangle((int)min.X, (int)min.Y,
                                 (int)(max.X - min.X), (int)(max.Y - min.Y));
        }
    }
}
