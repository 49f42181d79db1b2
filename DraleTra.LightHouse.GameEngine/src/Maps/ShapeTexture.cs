/*
 * Holds fill, stroke and stroke thickness as dependency properties and copies all three onto a
 * shape element when the texture is applied.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace DraleTra.LightHouse.GameEngine.Maps
{
    public class ShapeTexture : Texture
    {
        #region properties
        /// <summary>
        /// The defaults are null brushes and a thickness of 0, so applying an unset texture clears
        /// a shape's fill and stroke.
        /// </summary>
        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register("Stroke", typeof(Brush), typeof(ShapeTexture), new PropertyMetadata(null));
        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register("StrokeThickness", typeof(double), typeof(ShapeTexture), new PropertyMetadata(0.0));
        public static readonly DependencyProperty FillProperty = DependencyProperty.Register("Fill", typeof(Brush), typeof(ShapeTexture), new PropertyMetadata(null));

        public Brush Stroke
        {
            get { return (Brush)GetValue(StrokeProperty); }
            set { SetValue(StrokeProperty, value); }
        }
        public double StrokeThickness
        {
            get { return (double)GetValue(StrokeThicknessProperty); }
            set { SetValue(StrokeThicknessProperty, value); }
        }

        public Brush Fill
        {
            get { return (Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }
        #endregion

        public override void ApplyTexture(FrameworkElement element)
        {
            // Only Shape elements take the texture, and any other element is left unchanged. All
            // three values are written every time, null brushes included.
            if (element is System.Windows.Shapes.Shape)
            {
                System.Windows.Shapes.Shape shape = (System.Windows.Shapes.Shape)element;
                shape.Fill = this.Fill;
                shape.StrokeThickness = this.StrokeThickness;
                shape.Stroke = this.Stroke;
            }
        }
    }
}
