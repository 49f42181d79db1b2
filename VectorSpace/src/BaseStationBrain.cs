/*
 * Steers and fires an enemy object toward the object tagged Goodguy on each update. Update finds
 * that target and works out, through TurnRadians, how far the heading must turn. It then sets
 * three engine pressures from that angle and two projector flags from the distance. When no target
 * is found nothing is changed, so the engines keep their last settings.
 */
using System;
using System.Linq;
using DraleTra.LightHouse.GameEngine.GameObjects;
using FarseerGames.FarseerPhysics.Mathematics;
using DraleTra.LightHouse.GameEngine;
using DraleTra.LightHouse.GameEngine.Util;

namespace VectorSpace
{
    public class BaseStationBrain : IExternalUpdater
    {
        float m_minLeft;
        float m_minRight;

        public BaseStationBrain()
        {
            m_minRight = MathHelper.Pi / 7f;
            m_minLeft = MathHelper.TwoPi - m_minRight;
        }


        public void Update(SimpleObject sobj, TimeSpan ts)
        {
            GameObject gobj = (GameObject)sobj;
            SimpleObject goodguy = GameManager.Current.FindByTag("Goodguy");
            if (goodguy != null)
            {
                Vector2 goodguyPos = goodguy.ObjectBody.Position;
                Vector2 thisPos = gobj.ObjectBody.Position;

                Vector2 thisVelocity = gobj.ObjectBody.LinearVelocity;

                float distToEnemy = Calculator.DistanceBetweenPointAndPoint(goodguyPos, thisPos);
                // d/3000 kept between 0.1 and 2.
                float timeToClose = Math.Max(Math.Min(distToEnemy / 3000f, 2f), 0.1f);
                float currentAngle = Calculator.VectorToRadians(thisVelocity);
                if (thisVelocity == Vector2.Zero)
                    currentAngle = gobj.ObjectBody.Rotation;
                currentAngle = gobj.ObjectBody.Rotation;
                float desiredAngle = Calculator.VectorToRadians((goodguyPos + gobj.ObjectBody.LinearVelocity * timeToClose) - thisPos);
                float angleToTurn = TurnRadians(currentAngle, desiredAngle);
                // Engine mounts 0 to 2 and projectors 0 and 1 are indexed directly. Mount 0 idles
                // at a tiny negative pressure and gets forward thrust only within 0.9 rad of the
                // target heading, falling off quadratically: an angle of 0 gives 1, and 0.45 gives
                // 0.25.
                gobj.EngineMounts[0].Engine.AccelPressure = -0.0001f;
                if (angleToTurn < .9f && angleToTurn > -.9f)
                {
                    gobj.EngineMounts[0].Engine.AccelPressure = (float)Math.Pow(1 - Math.Abs(angleToTurn) / 0.9, 2);
                }
                // Mount 1 turns for positive angles and mount 2 for negative ones. For an angle of
                // pi/2, 1 - 0.5^2 gives 0.75, rising to 1 at pi.
                if (angleToTurn > 0)
                {
                    gobj.EngineMounts[1].Engine.AccelPressure = 1 - (float)Math.Pow((MathHelper.Pi - angleToTurn) / MathHelper.Pi, 2);
                    gobj.EngineMounts[2].Engine.AccelPressure = 0;
                }
                else
                {
                    gobj.EngineMounts[1].Engine.AccelPressure = 0;
                    gobj.EngineMounts[2].Engine.AccelPressure = 1 - (float)Math.Pow((MathHelper.Pi + angleToTurn) / MathHelper.Pi, 2);
                }

                // Projector 0 fires only within 600 units of the target; projector 1 fires
                // whenever a target exists.
                if (distToEnemy < 600f)
                    gobj.ProjectorMounts[0].Projector.Firing = true;
                else
                    gobj.ProjectorMounts[0].Projector.Firing = false;

                gobj.ProjectorMounts[1].Projector.Firing = true;
            }
        }

        public float TurnRadians(float myOrientation, float angleToObject)
        {
            // Both angles are normalized first, and a difference past pi in either direction is
            // wrapped by one full turn to give the signed shorter turn. For example, normalized
            // values of 0.17 and 6.11 give -5.94, which wraps to 0.34.
            float diff = VerticesHelper.NormalizeRadians(angleToObject) - VerticesHelper.NormalizeRadians(myOrientation);
            if (diff > MathHelper.Pi)
                diff -= MathHelper.TwoPi;
            else if (diff < -MathHelper.Pi)
                diff += MathHelper.TwoPi;
            return diff;
        }
    }
}
