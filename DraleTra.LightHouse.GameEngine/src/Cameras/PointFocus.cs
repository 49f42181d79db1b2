/*
 * A camera focus that always returns the same point, given either as a Point or as x and y.
 */
using System.Windows;

namespace DraleTra.LightHouse.GameEngine.Cameras
{
    public class PointFocus : IFocus
    {
        private Point focusPoint;

        public PointFocus(Point point)
        {
            focusPoint = point;
        }

        public PointFocus(double x, double y)
        {
            focusPoint = new Point(x, y);
        }

        #region IFocus Members

        public Point GetFocus()
        {
            return focusPoint;
        }

        #endregion
    }
}
