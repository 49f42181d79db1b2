/*
 * Supplies a camera focus point that trails a game object. An offset vector is turned by the
 * object's body rotation and subtracted from the body position, so the point stays on the same
 * side of the object as it turns.
 */
using System.Windows;
using DraleTra.LightHouse.GameEngine.GameObjects;
using FarseerGames.FarseerPhysics.Mathematics;
using DraleTra.LightHouse.GameEngine.Util;

namespace DraleTra.LightHouse.GameEngine.Cameras
{
    public class GameObjectOrientationFocus : IFocus
    {
        public Vector2 Offset;

        GameObject focusObject;
        Point currentPosistion;
        Vector2 rotatedOffset;

        /// <summary>
        /// Defaults to an offset of 100 units along Y.
        /// </summary>
        public GameObjectOrientationFocus(GameObject gobj)
            : this(gobj, 100)
        {

        }

        public GameObjectOrientationFocus(GameObject gobj, float length)
        {
            focusObject = gobj;
            Offset = new Vector2(0f, length);
            currentPosistion = new Point(0, 0);
        }

        #region IFocus Members

        public Point GetFocus()
        {
            // With no object, the last computed point is returned; that point starts at (0,0).
            if (focusObject != null)
            {
                if (this.Offset == Vector2.Zero)
                {
                    currentPosistion = focusObject.ObjectBody.Position.ToPoint();
                }
                else
                {
                    var center = focusObject.ObjectBody.Position.ToPoint();
                    //rotate the offset
                    rotatedOffset = Offset;
                    Calculator.RotateVector(ref rotatedOffset, focusObject.ObjectBody.Rotation);
                    currentPosistion.X = center.X - rotatedOffset.X;
                    // Worked: offset (0,100) with no rotation puts the focus 100 units below the
                    // body position in Y.
                    currentPosistion.Y = center.Y - rotatedOffset.Y;
                }
            }
            return currentPosistion;
        }

        #endregion
    }
}
