using System;
using System.Linq;
using DraleTra.LightHouse.GameEngine.GameObjects;
using FarseerGames.FarseerPhysics.Mathematics;
using System.Windows.Controls;

namespace DraleTra.LightHouse.GameEngine.Cameras
{
    /// <summary>
    /// Attempt4s to center a game object in the middle of the screen while also restricting the amount of
    /// forces the camera can impose on the object by limiting the acceleration of the camera.
    /// </summary>
    public class DynamicObjectCenterCamera : BaseCamera
    {
        private GameObject gobj;
        private float maxAccel;
        private Vector2 currentSpeed;
        private Vector2 lastPos;

        /// <summary>
        /// Gets or sets the game object for the camera to focus on.
        /// </summary>
        public GameObject FocusObject
        {
            get { return gobj; }
            set { gobj = value; }
        }

        /// <summary>
        /// Creates a new dmaic object camera for the given game object that a maximum acceleration rate for
        /// the camera and a starting point to simulate the two cameras going the right direction.
        /// </summary>
        public DynamicObjectCenterCamera(GameObject gobj, float maxAcceleration, Vector2 startPt)
        {
            this.gobj = gobj;
            maxAccel = maxAcceleration;
            lastPos = startPt;
            currentSpeed = Vector2.Zero;
        }

        /// <summary>
        /// Updates the camera to center in on the object.
        /// </summary>
        public override void Update(TimeSpan elapsed)
        {
            //don't update if the object is gone... not a clean death if it has already reached this step...
            if (GameManager.Current.Objects.Contains(gobj))
            {
                float elapsedsec = (float)elapsed.TotalSeconds;
                float maxChange = elapsedsec * maxAccel;
                
                Canvas view = GameManager.Current.ViewCanvas;
                float viewWidth = (float)(view.Width / 2);
                float viewHeight = (float)(view.Height / 2);
                //get change needed to make cam and object the same
                Vector2 idealPos = new Vector2(viewWidth - gobj.ObjectBody.Position.X, viewHeight - gobj.ObjectBody.Position.Y);
                Vector2 change = idealPos - lastPos;

                //Limit the change to the max accelleration
                // If the needed change differs from the current speed by more than maxAccel times
                // dt, the speed is pushed toward it by only maxChange.
                if (Calculator.DistanceBetweenPointAndPoint(change, currentSpeed) > maxChange)
                {
                    float theta = Calculator.VectorToRadians(change - currentSpeed);
                    change = Calculator.RadiansToVector(theta) * maxChange;
                    this.currentSpeed = this.currentSpeed + change;
                }
                else
                {
                    this.currentSpeed = change;
                }

                // lastPos is the camera's own integrated position.
                this.lastPos += this.currentSpeed * elapsedsec;
                this.BasePosistion = new System.Windows.Point(this.lastPos.X, this.lastPos.Y);
                
                base.Update(elapsed);
            }
        }
    }
}
