using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DraleTra.LightHouse.GameEngine.GameObjects;
using FarseerGames.FarseerPhysics.Mathematics;
using DraleTra.LightHouse.GameEngine.Util;

namespace DraleTra.LightHouse.GameEngine.Cameras
{
    /// <summary>
    /// Moves the camera ahead of the object's motion, by up to maxDistance at maxVelocity or above.
    /// </summary>
    public class InvertedLinearVelocityCamera : BaseCamera
    {
        private GameObject gobj;
        private float maxDistance;
        private float maxVelocity;
        private Vector2 previousChange;

        public InvertedLinearVelocityCamera(GameObject gobj, float maxDistance, float maxVelocity)
        {
            this.gobj = gobj;
            this.maxDistance = maxDistance;
            this.maxVelocity = maxVelocity;
        }

        public override void Update(TimeSpan elapsed)
        {
            // The camera stays where it is while the followed object isn't in the game.
            if (GameManager.Current.Objects.Contains(gobj))
            {
                Canvas viewCanvas = GameManager.Current.ViewCanvas;
                float seconds = (float)elapsed.TotalSeconds;

                //first we need to find the center of the screen (as if it was the origin, because positions are relative).
                Point cameraCenterRaw = new Point(viewCanvas.Width / 2, viewCanvas.Height / 2);
                Vector2 cameraCenter = new Vector2((float)cameraCenterRaw.X - gobj.ObjectBody.Position.X, (float)cameraCenterRaw.Y - gobj.ObjectBody.Position.Y);

                //the movement is scaled to the total movement

                //scale the velocity to the maximum.  linearVelocity cannot be any more than maxVelocity
                float gobjVelocity = Math.Min(maxVelocity, gobj.ObjectBody.LinearVelocity.Length());
                // Scales linearly, e.g. maxVelocity 100, maxDistance 200 and speed 50 give 100;
                // speed is capped so the offset never exceeds maxDistance.
                float cameraDistance = gobjVelocity / maxVelocity * maxDistance;

                //invert the shift line (mult by -1)
                float rad = Calculator.VectorToRadians(gobj.ObjectBody.LinearVelocity); //get the original change
                Vector2 normalizedChange = (Calculator.RadiansToVector(rad) * -1); //then invert it by mult by -1

                //obviously BasePosition is going to be gobj.ObjectBody.Position (minus overflow)
                //so we move the shift that occurs away form the player ship
                //also an existing change movement needs to be taken into account so the camera doesn't spaz out back and forth if the ship changes
                //its direction constantly

                Vector2 distancedChange = normalizedChange * cameraDistance;
                float distance = Calculator.DistanceBetweenPointAndPoint(distancedChange, previousChange);

                //give a speed if the change is too much
                if (distance > 50 * seconds)
                {
                    //determine the angle from the two vectors
                    float newChangeRad = Calculator.VectorToRadians(previousChange - distancedChange);
                    distancedChange = previousChange + Calculator.RadiansToVector(newChangeRad) * -0.5f * distance * seconds;
                }

                // Kept so the next frame is limited relative to where the camera actually went.
                previousChange = distancedChange;

                cameraCenter += distancedChange;

                //finally we translate it back to non-relative coordinates and send it off to the base.
                BasePosistion = cameraCenter.ToPoint();
                base.Update(elapsed);
            }
        }
    }
}
