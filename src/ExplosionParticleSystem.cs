/*
 * Builds a one-shot burst of particles at a position, picking a preset from the type given to the
 * constructor: each preset sets a sprite index and a tint, then fills the particle list through
 * AddRing (evenly spaced angles at one speed), AddCluster (random angle, speed, scale and life) or
 * a falling column. Update is meant to run once per frame; it moves, slows and spins every
 * particle, ages it by one and drops it once its life runs out. Draw tints every particle with the
 * shared color, scaled by how much of its life is left.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RocketXNA
{
    /// <summary>
    /// A burst of particles that fly out, fade and are removed
    /// </summary>
    public class ExplosionParticleSystem
    {
        public enum particleSystemType
        {
            impact_small,
            small_ring,
            small_cluster,
            large_cluster,
            explosion_large,
            bomb_small,
            boss_beam
        }

        /// <summary>
        /// Static, so every system draws from one shared sequence.
        /// </summary>
        private static Random random = new Random();

        public Vector2 Position;
        public int SpriteRef;
        /// <summary>
        /// Each preset overwrites this; a type value outside the switch leaves white, SpriteRef 0
        /// and an empty list.
        /// </summary>
        public Color color = Color.White;
        /// <summary>
        /// Shrinks as Update removes expired particles.
        /// </summary>
        public List<Particle> particles = new List<Particle>();

        public ExplosionParticleSystem(Vector2 position, particleSystemType type)
        {
            Position = position;

            switch (type)
            {
                case particleSystemType.impact_small:
                    SpriteRef = 31;
                    color = Color.Yellow;
                    // With life 15 each particle lives between 7.5 and 15 frames, see AddCluster.
                    AddCluster(8, 1f, 3f, 15);
                    break;
                case particleSystemType.small_ring:
                    SpriteRef = 5;
                    color = Color.Orange;
                    AddRing(16, 3f, 30);
                    break;
                case particleSystemType.small_cluster:
                    SpriteRef = 18;
                    color = Color.OrangeRed;
                    AddCluster(20, 1f, 4f, 40);
                    break;
                case particleSystemType.large_cluster:
                    SpriteRef = 37;
                    color = Color.Orange;
                    AddCluster(40, 1f, 6f, 45);
                    break;
                case particleSystemType.explosion_large:
                    SpriteRef = 47;
                    color = Color.White;
                    // Ring and cluster together give 96 particles.
                    AddRing(48, 6f, 60);
                    AddCluster(48, 2f, 8f, 70);
                    break;
                case particleSystemType.bomb_small:
                    SpriteRef = 38;
                    color = Color.LightBlue;
                    //reaches the bomb's blast radius of 150 by the end of its life
                    AddRing(32, 5f, 30);
                    AddCluster(16, 1f, 4f, 30);
                    break;
                case particleSystemType.boss_beam:
                    SpriteRef = 40;
                    color = Color.Red;
                    //a column of particles falling from the beam's end
                    for (int i = 0; i < 24; i++)
                    {
                        Particle p = new Particle();
                        // Rows are 12 pixels apart, so the column spans 0 to 276 pixels below
                        // Position, each jittered up to 8 pixels sideways.
                        p.Position = Position + new Vector2((float)(random.NextDouble() - 0.5) * 16f, i * 12f);
                        // Sideways drift of up to 1 pixel per frame either way; y grows downward
                        // on screen, so the column falls.
                        p.Velocity = new Vector2((float)(random.NextDouble() - 0.5) * 2f, 2f);
                        p.MaxLife = p.Life = 30;
                        particles.Add(p);
                    }
                    break;
            }
        }

        /// <summary>
        /// Particles spread evenly around a circle at the same speed
        /// </summary>
        private void AddRing(int count, float speed, float life)
        {
            for (int i = 0; i < count; i++)
            {
                // Angles start at 0 (pointing right); with count 16, i = 4 gives pi/2, straight
                // down.
                float angle = MathHelper.TwoPi * i / count;
                Particle p = new Particle();
                p.Position = Position;
                p.Velocity = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)) * speed;
                // Points the sprite along its direction of travel.
                p.Rotation = angle;
                p.MaxLife = p.Life = life;
                particles.Add(p);
            }
        }

        /// <summary>
        /// Particles thrown in random directions at random speeds
        /// </summary>
        private void AddCluster(int count, float minSpeed, float maxSpeed, float life)
        {
            for (int i = 0; i < count; i++)
            {
                float angle = (float)random.NextDouble() * MathHelper.TwoPi;
                // Speed falls in [minSpeed, maxSpeed).
                float speed = minSpeed + (float)random.NextDouble() * (maxSpeed - minSpeed);
                Particle p = new Particle();
                p.Position = Position;
                p.Velocity = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)) * speed;
                p.Rotation = angle;
                // Scale lies in [0.5, 1.5).
                p.Scale = 0.5f + (float)random.NextDouble();
                // Each life is 50% to 100% of the given life, so cluster particles fade at
                // different times.
                p.MaxLife = p.Life = life * (0.5f + (float)random.NextDouble() * 0.5f);
                particles.Add(p);
            }
        }

        public void Update()
        {
            for (int i = 0; i < particles.Count; i++)
            {
                Particle p = particles[i];
                p.Position += p.Velocity;
                // Damping: after 30 frames a particle keeps about 0.97^30 = 0.40 of its starting
                // speed.
                p.Velocity *= 0.97f;
                p.Rotation += 0.1f;
                // Life is lowered before the check, so a particle created with life 30 is removed
                // on its 30th Update.
                p.Life--;

                if (p.Life <= 0)
                {
                    particles.RemoveAt(i);
                    // RemoveAt shifts the next particle into slot i; stepping back makes sure it
                    // is not skipped.
                    i--;
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch, Texture2D texture)
        {
            // Integer division, so an odd-sized texture's origin rounds down to the pixel left of
            // and above its centre.
            Vector2 origin = new Vector2(texture.Width / 2, texture.Height / 2);

            // Life / MaxLife starts at 1 and falls toward 0; at 15 of 30 frames left the particle
            // is drawn at half strength.
            foreach (Particle p in particles)
            {
                //fade out over the particle's life
                spriteBatch.Draw(texture, p.Position, null, color * (p.Life / p.MaxLife), p.Rotation,
                    origin, p.Scale, SpriteEffects.None, 0);
            }
        }
    }
}
