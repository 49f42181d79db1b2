// Stand-in for Silverlight's System.Windows.Shapes (headless: shapes keep their geometry and brushes).
using System.Windows.Media;

namespace System.Windows.Shapes
{
    /// <summary>
    /// Nothing is drawn. Silverlight's Shape also has Stretch, StrokeDashArray, StrokeLineJoin and
    /// other stroke settings, which are absent in this stub.
    /// </summary>
    public abstract class Shape : FrameworkElement
    {
        public static readonly DependencyProperty FillProperty = DependencyProperty.Register<Shape, Brush>("Fill");
        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register<Shape, Brush>("Stroke");
        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register<Shape, double>("StrokeThickness", 1.0);

        public Brush Fill
        {
            get { return (Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }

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
    }

    public sealed class Ellipse : Shape
    {
    }

    /// <summary>
    /// Empty here; Silverlight's Rectangle also has RadiusX and RadiusY for rounded corners.
    /// </summary>
    public sealed class Rectangle : Shape
    {
    }

    public sealed class Line : Shape
    {
        public static readonly DependencyProperty X1Property = DependencyProperty.Register<Line, double>("X1");
        public static readonly DependencyProperty Y1Property = DependencyProperty.Register<Line, double>("Y1");
        public static readonly DependencyProperty X2Property = DependencyProperty.Register<Line, double>("X2");
        public static readonly DependencyProperty Y2Property = DependencyProperty.Register<Line, double>("Y2");

        public double X1
        {
            get { return (double)GetValue(X1Property); }
            set { SetValue(X1Property, value); }
        }

        public double Y1
        {
            get { return (double)GetValue(Y1Property); }
            set { SetValue(Y1Property, value); }
        }

        public double X2
        {
            get { return (double)GetValue(X2Property); }
            set { SetValue(X2Property, value); }
        }

        public double Y2
        {
            get { return (double)GetValue(Y2Property); }
            set { SetValue(Y2Property, value); }
        }
    }

    public sealed class Path : Shape
    {
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register<Path, Geometry>("Data");

        public Geometry Data
        {
            get { return (Geometry)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }
    }

    public sealed class Polygon : Shape
    {
        public static readonly DependencyProperty PointsProperty = DependencyProperty.Register<Polygon, PointCollection>("Points");

        public PointCollection Points
        {
            get { return (PointCollection)GetValue(PointsProperty); }
            set { SetValue(PointsProperty, value); }
        }
    }
}
