/*
 * Camera that keeps one game object at the center of the view by recomputing the playfield offset
 * from the object's body position on every update.
 */
using System;
using System.Linq;
using System.Windows;

namespace DraleTra.LightHouse.GameEngine.Cameras
{
    public class ObjectCenterCamera : BaseCamera
    {
        public GameObjects.GameObject FocusObject;
        public ObjectCenterCamera()
        {
            FocusObject = null;
        }
        public ObjectCenterCamera(GameObjects.GameObject focusObject)
        {
            FocusObject = focusObject;
        }
        public override void Update(TimeSpan elapsed)
        {
            // When the object is missing from the game's object list, nothing is applied and
            // queued camera changes wait.
            if (GameManager.Current.Objects.Contains(FocusObject))
            {
                Point cameraCenter = GetCameraCenter();
                // Worked: view center (400,300) and object at (100,50) give offset (300,250),
                // which puts the object under the center at scale 1.
                BasePosistion = new Point(cameraCenter.X - FocusObject.ObjectBody.Position.X,
                    cameraCenter.Y - FocusObject.ObjectBody.Position.Y);
                base.Update(elapsed);
            }
        }
    }
}
