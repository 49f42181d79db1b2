/*
 * Spawns a burst of particles. Each one gets a speed, heading and lifetime scattered around the
 * given averages and its own body copied from one shared template. It is then placed at the
 * starting position and added to the current game manager.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DraleTra.LightHouse.GameEngine.Util;
using DraleTra.LightHouse.GameEngine.GameObjects;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Mathematics;


namespace DraleTra.LightHouse.GameEngine.Effects
{
    public class Explosions
    {
        private static Body particleBody;
        /// <summary>
        /// The template body is made once for the type, and each particle gets its own body copied
        /// from it through CreateBody.
        /// </summary>
        static Explosions()
        {
            particleBody = BodyFactory.Instance.CreateCircleBody(1, 1);
        }

        public static void AddSimpleExplosion(int count,
            Vector2 startingPosistion,
            Vector2 averageVelocity,
            float directionVariance,
            float lengthVarianceFactor,
            float averageLifeSpanMS,
            float lifeSpanVariance,
            Color color)
        {
            float length = averageVelocity.Length();
            float averageDirRadians = Calculator.VectorToRadians(averageVelocity);
            float directionVarianceTotal = directionVariance * 2;
            float lengthVariance = length * lengthVarianceFactor;
            float lengthVarianceTotal = lengthVariance * 2;
            float lifeSpanVarianceTotal = lifeSpanVariance * 2;
            float l1;
            float d1;
            
            Vector2 v;
            LifeSpan ls;
            GameManager gm = GameManager.Current;
            for (int i = 0; i < count; i++)
            {
                // A draw from 0 to twice a variance, minus that variance, spreads the value around
                // its average. For example, length 10 with factor 0.2 gives variance 2 and total
                // 4, so a draw of 3 yields 11.
                l1 = length + Calculator.RandomNumber(0, lengthVarianceTotal) - lengthVariance;
                d1 = averageDirRadians + Calculator.RandomNumber(0, directionVarianceTotal) - directionVariance;
                // Lifetime follows the same pattern in milliseconds, so an average of 500 with
                // variance 100 and a draw of 50 gives 450.
                ls = new LifeSpan(averageLifeSpanMS + Calculator.RandomNumber(0, lifeSpanVarianceTotal) - lifeSpanVariance);
                // The velocity is built pointing at angle 0 (up) and then rotated, so only its length
                // and angle come from the random draws.
                v = new Vector2(0, -l1);
                Calculator.RotateVector(ref v, d1);

                SimpleObject particle = new SimpleObject(ParticleSprite.CreateParticleSprite(color,1d),BodyFactory.Instance.CreateBody(particleBody),ls);

                particle.ObjectBody.LinearVelocity = v;
                // Velocity and position are both set before AddObject, so the particle enters the
                // game already moving from the start point.
                particle.ObjectBody.Position = startingPosistion;
                gm.AddObject(particle);
            }
        }
    }
}
