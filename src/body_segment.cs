/*
 * Holds the position, sprite, transform and health of one body segment, and lowers that health by
 * a percentage of its maximum.
 */
using Microsoft.Xna.Framework;

namespace RocketXNA
{
    public class body_segment
    {
        public Vector2 Position;
        public float Rotation;
        public int SpriteRef;
        public float Scale = 1.0f;
        public float Health;
        public float MaxHealth = 15;
        public float damageTimer;
        public int currentShield;
        public Matrix enemyTransform;
        public Rectangle enemyRectangle;

        public void DecreaseShields(float percent)
        {
            // Example: percent 20 with MaxHealth 15 removes 3. The clamp keeps Health between 0
            // and MaxHealth.
            float value = MaxHealth * (percent / 100.0f);
            Health -= value;
            Health = MathHelper.Clamp(Health, 0, MaxHealth);
        }
    }
}
