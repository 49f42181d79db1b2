using System;
using DraleTra.LightHouse.GameEngine.GameObjects;
using DraleTra.LightHouse.GameEngine.GameObjects.Projectors;
using DraleTra.LightHouse.GameEngine.Util;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Mathematics;
using DraleTra.LightHouse.GameEngine;

namespace VectorSpace
{
    /// <summary>
    /// Turning and firing logic for an enemy ship. It needs at least two engine mounts (0 turns
    /// counterclockwise, 1 turns clockwise) and one projector mount. It does nothing when no object
    /// is tagged "Goodguy".
    /// </summary>
    public class EnemyBrain : IExternalUpdater
    {
        #region Fields
        // let's keep track of our min/max values for speed
        private float m_minLeft;
        private float m_minRight;
        private float m_aimRange;
        #endregion



        #region Ctor
        public EnemyBrain()
        {
            // There is a dead zone of ±π/6 (30°) around the target. minLeft is 2π-π/6, the same
            // limit seen from the other side.
            m_minRight = MathHelper.Pi / 6f;
            m_minLeft = MathHelper.TwoPi - m_minRight;

            // The ship fires only when it is within 0.25 rad (about 14°) of the target, measured
            // either way.
            m_aimRange = 0.25f;
        }
        #endregion



        #region IExternalUpdater Members
        public void Update(SimpleObject sobj, TimeSpan ts)
        {
            // This cast throws if the updater is attached to a SimpleObject that is not a
            // GameObject.
            GameObject go = (GameObject)sobj;
            // our AI is limited to only the players ship's coordinates,
            // which gives us the most "useful" computer players.

            SimpleObject so = GameManager.Current.FindByTag("Goodguy");
            if (so != null)
            {
                // get our target's position
                Vector2 targetPos = so.ObjectBody.Position;

                // get our position, and our intended direction
                Vector2 ourPos = go.ObjectBody.Position;

                // get our direction from our velocity... if we don't have one, then use our orientation
                Vector2 dirForce = go.ObjectBody.LinearVelocity;
                // This velocity-based direction is overwritten below, so only the body's rotation
                // is used.
                float dir = Calculator.VectorToRadians(dirForce);

                if (dirForce == Vector2.Zero)
                    dir = go.ObjectBody.Rotation;

                // force the dir to be our rotation
                dir = go.ObjectBody.Rotation;

                // find our absolute angle to the target
                float angle = Calculator.VectorToRadians(targetPos - ourPos);

                // find out how many degrees off we are from the 'dir' variable
                float angleOff = VerticesHelper.NormalizeRadians(dir - angle);

                // now figure out which direction we should turn
                // and then account for our 2 engines

                
                // Basically, we want to say that we're AT a certain position (if we're in a 45-degree
                // box right around it), and then we start ramping up a certain motor, and then slow it down
                // towards the end of our desired position.

                // check our number to move our ACW engine... 
                // first we normalize past minLeft, and then create a weighted average of it so we can get
                // a ratio by which to apply power.  We subtract 1 from this number because we want our ideal
                // calculation to be at the 1/2 point, so we just have to add that to find what our ratio is
                float curVal = VerticesHelper.NormalizeRadians(angleOff - m_minLeft);
                // For example, when angleOff is π beyond minLeft, turnLeft is 0.5 and the pressure
                // is 1.0. Pressure runs from 0.5 up to 1.5 as curVal grows.
                float turnLeft = 1f - curVal / MathHelper.Pi;
                
                // we only want to apply a turn force if we haven't already exceeded the minLeft (the 'lead' value)
                // so we apply the pressure by (1 - ratioExceeded) + 0.5... as we approach our zero value,
                // we approach the maximum 1.5... sorta. :)
                if (turnLeft <= 1f && turnLeft > 0f)
                {
                    go.EngineMounts[0].Engine.AccelPressure = ((1f - turnLeft) + 0.5f) * 1f;
                }
                else
                {
                    // let's always apply at least _some_ power to the engines to keep them firing
                    go.EngineMounts[0].Engine.AccelPressure = 0.005f;
                }





                
                // recalculate the right ratio - how far past minRight are we, and how close we are to 1/2-way point?
                curVal = VerticesHelper.NormalizeRadians(m_minRight - angleOff);
                // This is the mirror of the left calculation, measured from minRight in the
                // opposite rotational direction.
                float turnRight = 1f - curVal / MathHelper.Pi;
                if (turnRight <= 1f && turnRight > 0f)
                {
                    go.EngineMounts[1].Engine.AccelPressure = ((1f - turnRight) + 0.5f) * 1f;
                }
                else
                {
                    // let's always apply at least _some_ power to the engines to keep them firing
                    go.EngineMounts[1].Engine.AccelPressure = 0.005f;
                }



                // if we're excessive rotating, let's reduce the force...
                if (go.ObjectBody.AngularVelocity > 3f)
                {
                    // Above ±3 rad/s the ship brakes with the opposite engine at pressure 25. This
                    // replaces the turning pressures calculated above.
                    go.EngineMounts[1].Engine.AccelPressure = 0;
                    go.EngineMounts[0].Engine.AccelPressure = 25f;
                }

                if (go.ObjectBody.AngularVelocity < -3f)
                {
                    go.EngineMounts[1].Engine.AccelPressure = 25f;
                    go.EngineMounts[0].Engine.AccelPressure = 0;
                }


                // These distance steps multiply whatever pressure was set above. Under 200 units
                // the pressure is left as it is.
                if (Calculator.DistanceBetweenPointAndPoint(ourPos, targetPos) > 2000f)
                {
                    // go fast... 8X!
                    go.EngineMounts[1].Engine.AccelPressure *= 8f;
                    go.EngineMounts[0].Engine.AccelPressure *= 8f;
                }
                else if (Calculator.DistanceBetweenPointAndPoint(ourPos, targetPos) >= 1000f)
                {
                    // reduce speed... but just slightly, we want to maintain overall viability of the attack
                    // we don't want to OVER-react to the enemy
                    go.EngineMounts[1].Engine.AccelPressure *= 0.75f;
                    go.EngineMounts[0].Engine.AccelPressure *= 0.75f;
                }
                else if (Calculator.DistanceBetweenPointAndPoint(ourPos, targetPos) >= 500f)
                {
                    // we're just a little too close... we should boost our power a little...
                    go.EngineMounts[1].Engine.AccelPressure *= 4f;
                    go.EngineMounts[0].Engine.AccelPressure *= 4f;
                }
                else if (Calculator.DistanceBetweenPointAndPoint(ourPos, targetPos) >= 200f)
                {
                    // we need to escape!! pretty much kick in power in the same direction so we
                    // don't waffle around possibly colliding?
                    go.EngineMounts[1].Engine.AccelPressure *= 8f;
                    go.EngineMounts[0].Engine.AccelPressure *= 8f;
                }


                // just some extra diagnostic stuff here...
                // as our engines wind down, just fire a random engine in the same
                // direction as the previous engine
                if (go.EngineMounts[0].Engine.AccelPressure <= 0.1f &&
                    go.EngineMounts[1].Engine.AccelPressure <= 0.1f)
                {
                    // Both statements set engine 1. Engine 0 keeps its low pressure.
                    go.EngineMounts[1].Engine.AccelPressure =
                        Calculator.RandomNumber(0.1f, 1f);
                    go.EngineMounts[1].Engine.AccelPressure =
                        Calculator.RandomNumber(0.1f, 1f);
                }

                // if we're close enough to our target, fire our primary weapon...


                if ((angleOff < m_aimRange || angleOff > MathHelper.TwoPi - m_aimRange) &&
                    Calculator.DistanceBetweenPointAndPoint(ourPos, targetPos) < 400f )
                {
                    // shoot!
                    go.ProjectorMounts[0].Projector.Firing = true;
                }
                else
                {
                    // don't shoot
                    go.ProjectorMounts[0].Projector.Firing = false;
                }
            }
        }
        #endregion
    }
}
