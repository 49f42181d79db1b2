/*
 * Each frame, while the focus object is still in the game manager, the view turns to the current
 * gravity direction and shifts so the focus body sits at the camera centre. The base update runs
 * whether or not the focus object is present.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using FarseerGames.FarseerPhysics.Mathematics;
using DraleTra.LightHouse.GameEngine.GameObjects;
using DraleTra.LightHouse.GameEngine.Util;

namespace DraleTra.LightHouse.GameEngine.Cameras
{
    public class GravityRotatingCamera : BaseCamera
    {
        private static Vector2 FLIP_Y = new Vector2(1, -1);

        private GameObject focusObject;
        public GravityRotatingCamera(GameObject focusObject)
        {
            this.focusObject = focusObject;
        }

        public override void Update(TimeSpan elapsed)
        {
            GameManager gm = GameManager.Current;
            if (gm.Objects.Contains(focusObject))
            {
                float grav = Calculator.VectorToRadians(gm.Simulator.Gravity * FLIP_Y);
                // The gravity angle comes back in radians, and 57.29578 is 180/π, so 1.5708
                // radians becomes 90 degrees of rotation.
                Rotate = 57.29578f * grav;


                Point cameraCenter = GetCameraCenter();
                Vector2 focusPosition = focusObject.ObjectBody.Position;
                
                RotateFocus = focusPosition.ToPoint();
                // The offset is the centre minus the focus position, so a centre of (400,300) with
                // the focus at (100,50) gives (300,250).
                Vector2 pos = new Vector2((float)(cameraCenter.X - focusPosition.X), (float)(cameraCenter.Y - focusPosition.Y));
                BasePosistion = pos.ToPoint();
            }
            base.Update(elapsed);
        }



    }
}
