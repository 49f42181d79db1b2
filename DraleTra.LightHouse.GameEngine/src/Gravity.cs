/*
 * Applies inverse-square attraction to bodies in the running game. Update picks each object whose
 * mass is strictly above MinMass, and EnactGravityForces has that object pull every other object
 * within MaxDistance through ApplyForce. Two heavy objects each pull the other, in separate
 * passes.
 */
using System.Linq;
using DraleTra.LightHouse.GameEngine.GameObjects;
using FarseerGames.FarseerPhysics.Mathematics;

namespace DraleTra.LightHouse.GameEngine
{
    public class Gravity
    {
        public float GravityConstant;
        /// <summary>
        /// Pairs exactly MaxDistance apart still feel the pull; only farther ones are skipped.
        /// </summary>
        public float MaxDistance;
        public float MinMass;

        public Gravity(float gravityConstant, float maxDistance, float minMass)
        {
            this.GravityConstant = gravityConstant;
            this.MaxDistance = maxDistance;
            this.MinMass = minMass;
        }

        /// <summary>
        /// Objects above MinMass pull on all others; the filter is copied to a list before forces
        /// are applied.
        /// </summary>
        public void Update()
        {
            GameManager.Current.Objects
                .Where(sobj => sobj.ObjectBody.Mass > MinMass)
                .ToList()
                .ForEach(sobj => EnactGravityForces(sobj));
        }

        private void EnactGravityForces(SimpleObject gravityObject)
        {
            float distance, gravityAngle;
            Vector2 gravityPosition = gravityObject.ObjectBody.Position;
            float gravityMass = gravityObject.ObjectBody.Mass;
            Vector2 gravityVector;

            foreach (SimpleObject sobj in GameManager.Current.Objects)
            {
                if (sobj != gravityObject)
                {
                    distance = Calculator.DistanceBetweenPointAndPoint(sobj.ObjectBody.Position, gravityPosition);

                    // Objects at the same point are skipped to avoid dividing by zero; past
                    // MaxDistance they feel no pull.
                    if (distance <= MaxDistance && distance != 0)
                    {
                        // The offset is negated so the force points from sobj toward the pulling
                        // object.
                        gravityAngle = Calculator.VectorToRadians((sobj.ObjectBody.Position - gravityPosition) * -1);
                        // Magnitude is GravityConstant times both masses over distance squared:
                        // for example, constant 1, masses 10 and 2, and distance 5 give 20 / 25 =
                        // 0.8.
                        gravityVector = Calculator.RadiansToVector(gravityAngle)
                            * ((GravityConstant * gravityMass * sobj.ObjectBody.Mass) / (distance * distance));
                        sobj.ObjectBody.ApplyForce(gravityVector);
                    }
                }
            }
        }
    }
}
