using Microsoft.Xna.Framework;

namespace RocketXNA
{
    /// <summary>
    /// One particle of an ExplosionParticleSystem
    /// </summary>
    public class Particle
    {
        public Vector2 Position;
        public Vector2 Velocity;
        public float Rotation;
        public float Scale = 1.0f;
        public float Life;
        public float MaxLife;
    }
}
