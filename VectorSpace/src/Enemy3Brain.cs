using DraleTra.LightHouse.GameEngine;
using DraleTra.LightHouse.GameEngine.GameObjects;
using DraleTra.LightHouse.GameEngine.GameObjects.Engines;
using DraleTra.LightHouse.GameEngine.GameObjects.Projectors;
using DraleTra.LightHouse.GameEngine.Util;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Mathematics;
using VectorSpace.Graphics;

namespace VectorSpace
{
    /// <summary>
    /// External object behavior for enemy type 3. Steers the enemy toward
    /// the player by setting the pressure of its engines during update.
    /// </summary>
    public class Enemy3Brain : IExternalUpdater
    {
        /// <summary>
        /// Pressure engines run at index order: 0 is the forward thruster, 1 and 2 are the turning
        /// thrusters; Update assumes all three are mounted.
        /// </summary>
        public Enemy3Brain()
        {
            // Thirty degrees either side of straight ahead; these fields are not read by Update.
            m_minRight = MathHelper.Pi / 6;
            m_minLeft = MathHelper.TwoPi - m_minRight;
        }

        /// <summary>
        /// The shortest rotation taken by my orientation to go to the angle to 
        /// the object, which my orientation plus the return value would result
        /// in pointing at the object. This does NOT change my orientation.
        /// </summary>
        /// <param name="angleToObject">The angle to the other object.</param>
        /// <returns>The orientation change to point directly at the object.</returns>
        public float TurnRadians(float myOrientation, float angleToObject)
        {
            // Both angles are normalized first so the raw difference lies within one full turn
            // before wrapping.
            float angleDifference = 
                angleToObject.NormalizeRadians() - myOrientation.NormalizeRadians();

            // Wrap into -Pi..Pi so the shorter direction wins, e.g. a difference of 1.5Pi becomes
            // -0.5Pi.
            if (angleDifference > MathHelper.Pi) 
            {
                angleDifference -= MathHelper.TwoPi;
            }
            else if (angleDifference < -MathHelper.Pi) 
            {
                angleDifference += MathHelper.TwoPi;
            }
            return angleDifference;
        }

        float m_minLeft;
        float m_minRight;


        public void Update(SimpleObject sobj, System.TimeSpan ts)
        {
            
            GameObject enemy = (GameObject) sobj;

            SimpleObject target = GameManager.Current.FindByTag("Goodguy");
            if (target != null)
            {
                Vector2 targetPosition = target.ObjectBody.Position;
                Vector2 enemyPosition = enemy.ObjectBody.Position;
                Vector2 enemyVelocity = enemy.ObjectBody.LinearVelocity;
                float distance = Calculator.DistanceBetweenPointAndPoint(targetPosition, enemyPosition);
                // The lead time grows with distance, kept between 0.1 and 2.
                float timeToClose = (System.Math.Max(System.Math.Min(distance / 3000, 2), 0.1f));

                float actualRadians = Calculator.VectorToRadians(enemyVelocity);
                if (enemyVelocity == Vector2.Zero)
                {
                    actualRadians = enemy.ObjectBody.Rotation;
                }
                // Orientation from the body rotation replaces the velocity-based heading computed
                // above in every case.
                actualRadians = enemy.ObjectBody.Rotation;

                // Aims at the target position offset by the enemy's own velocity times the lead
                // time, relative to the enemy.
                float desiredRadians = Calculator.VectorToRadians(targetPosition 
                + ((enemy.ObjectBody.LinearVelocity 
                ) * timeToClose) - enemyPosition);

                float turnRadians = TurnRadians(actualRadians, desiredRadians);
                // Fire forward if need be
                enemy.EngineMounts[0].Engine.AccelPressure = -0.0001f;
                if (turnRadians < 1f && turnRadians > -1f)
                {
                    // Forward pressure falls steeply with misalignment: a 0.5 radian turn gives
                    // 0.5^7, about 0.008; dead ahead gives 1.
                    enemy.EngineMounts[0].Engine.AccelPressure = 
                        (float)System.Math.Pow(1 - System.Math.Abs(turnRadians) / 1f, 7);
                }
                // Only one turning engine fires at a time; the other is zeroed so they never
                // fight.
                if (turnRadians > 0)
                {
                    // Pressure rises with the turn size: Pi/2 gives 1 - 0.5^3 = 0.875, a turn of
                    // Pi gives full pressure.
                    enemy.EngineMounts[1].Engine.AccelPressure = 
                        1 - (float)System.Math.Pow((MathHelper.Pi - turnRadians) / MathHelper.Pi, 3);
                    enemy.EngineMounts[2].Engine.AccelPressure = 0f;
                }
                else
                {
                    enemy.EngineMounts[1].Engine.AccelPressure = 0;
                    enemy.EngineMounts[2].Engine.AccelPressure =
                        1 - (float)System.Math.Pow((MathHelper.Pi + turnRadians) / MathHelper.Pi, 3);
                }
            }
        }
    }
}
