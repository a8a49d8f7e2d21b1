/*
 * Holds the state of one player ship as public fields that other code reads and writes directly:
 * position and collision rectangle, movement, shields, lives and continues, weapons, and
 * animation. Only two members carry logic: ContinueCounter turns accumulated points into extra
 * continues, and DecreaseShields takes a percentage of the maximum health off the current health.
 */
using Microsoft.Xna.Framework;

using SpriteSheetRuntime;

namespace RocketXNA
{
    public class Player
    {
        //points of ContinueCounter that earn one more continue
        public const int ContinuePoints = 10000;

        public string Impact_SoundEffectName = @"Ship_Hit_1";
        public string Death_SoundEffectName = @"Ship_Explode_2";

        public Vector2 Position;
        public float Rotation;
        public float Scale = 1.0f;
        public int SpriteRef = 2;
        public Matrix transform;
        public Rectangle rect;
        public bool SignedIN;

        //movement
        public float MoveSpeed;
        public float BoostSpeed;
        public float MaxSpeed = 6f;

        //shields
        public float Health = 15f;
        public float MaxHealth = 15f;
        public int currentShield;
        public SpriteSheet ShieldGraphics;
        public float damageTimer;

        //progress
        public int Lives = 3;
        public int Continues = 3;
        public bool gotContinue;
        public int Cash;
        public int score;

        //weapons
        public int currentWeapon = 14;
        public float weaponEnergyReserve;
        public float weaponHeat;
        public float timeSinceLastNormalFire;
        public float timeSinceLastSpecialFire;
        public int shotsFired;
        public int shotsMissed;
        public float shotPercentage = 100.0f;

        //animation
        public int animationIndex;
        public int animationFrameCount;
        public string animationName = "";
        public int animationFramesPerSecond = 20;
        public Vector2 animationPosition = new Vector2();

        /// <summary>
        /// Backing field of ContinueCounter; stays below ContinuePoints after any set.
        /// </summary>
        private int continueCounter;

        /// <summary>
        /// Points earned toward the next continue; every ContinuePoints of them give one
        /// </summary>
        public int ContinueCounter
        {
            get { return continueCounter; }
            set
            {
                continueCounter = value;
                // A loop, so one large set can grant several continues: setting 25000 from 0
                // leaves 5000 and adds two. gotContinue is only set here, never cleared.
                while (continueCounter >= ContinuePoints)
                {
                    continueCounter -= ContinuePoints;
                    Continues++;
                    gotContinue = true;
                }
            }
        }

        public void DecreaseShields(float percent)
        {
            // The percentage is of MaxHealth, not of current health: 20 with MaxHealth 15 removes
            // 3. A negative percent heals, and the clamp caps the result at MaxHealth.
            float value = MaxHealth * (percent / 100.0f);
            Health -= value;
            Health = MathHelper.Clamp(Health, 0, MaxHealth);
        }
    }
}
