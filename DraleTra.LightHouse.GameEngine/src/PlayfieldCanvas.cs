/*
 * A canvas whose render transform rotates and then scales its contents, exposing both transforms
 * internally so view rotation and zoom change by setting their properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace DraleTra.LightHouse.GameEngine
{
    public class PlayfieldCanvas : Canvas
    {
        internal ScaleTransform Scale { get; private set; }
        internal RotateTransform Rotate { get; private set; }

        public PlayfieldCanvas()
        {
            Scale = new ScaleTransform();
            Rotate = new RotateTransform();
            TransformGroup tg = new TransformGroup();
            // Rotate is added before Scale, so rotation applies first.
            tg.Children.Add(Rotate);
            tg.Children.Add(Scale);
            RenderTransform = tg;
        }
    }
}
