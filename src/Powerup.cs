using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RocketXNA
{
    /// <summary>
    /// An item the player picks up by touching it
    /// 0: shield, 1: cash, 2: speed, 3: energy, 4: extra life
    /// </summary>
    public class Powerup
    {
        public int powerupType;
        public Vector2 Position;
        public float Rotation;
        public float Scale = 1.0f;
        public int SpriteRef;
        public int Lifetime;

        //what the powerup gives
        public float Shield;
        public int Cash;
        public float Boost;
        public float Energy;
        public int Lives;

        public Powerup(int type)
        {
            powerupType = type;
            switch (type)
            {
                case 0: SpriteRef = 4; Shield = 5f; break;
                case 1: SpriteRef = 10; Cash = 250; break;
                case 2: SpriteRef = 32; Boost = 0.5f; break;
                case 3: SpriteRef = 35; Energy = 100f; break;
                case 4: SpriteRef = 60; Lives = 1; break;
            }
        }

        /// <summary>
        /// Counts the powerup's lifetime in frames and gives its effect to a player that touches it
        /// </summary>
        public void Update(GameTime gameTime, ref bool remove)
        {
            Lifetime++;

            //on stages that do not scroll, drift down toward the player's ship
            if (RocketXNA.currentLevelType == RocketXNA.levelType.Stationary)
                Position.Y += 1;

            Texture2D texture = RocketXNA.sprites[SpriteRef].texture;
            Rectangle rect = new Rectangle((int)(Position.X - texture.Width * Scale / 2), (int)(Position.Y - texture.Height * Scale / 2),
                (int)(texture.Width * Scale), (int)(texture.Height * Scale));

            foreach (Player p in RocketXNA.players)
            {
                if (p.rect.Intersects(rect))
                {
                    p.Health = MathHelper.Clamp(p.Health + Shield, 0, p.MaxHealth);
                    p.Cash += Cash;
                    p.BoostSpeed += Boost;
                    p.weaponEnergyReserve += Energy;
                    p.Lives += Lives;

                    if (RocketXNA.sfxON)
                        RocketXNA.Sounds.PlaySound("cash");

                    remove = true;
                    return;
                }
            }

            //gone once it leaves the play area
            if (rect.Top > RocketXNA.safeBounds.Bottom)
                remove = true;
        }

        /// <summary>
        /// Draws a pulsing glow behind the powerup
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Texture2D texture, Vector2 origin)
        {
            float pulse = 1.25f + 0.15f * (float)Math.Sin(Lifetime * 0.1f);

            spriteBatch.Draw(texture, Position, null, Color.White * 0.3f, Rotation,
                origin, Scale * pulse, SpriteEffects.None, 0);
        }
    }
}
