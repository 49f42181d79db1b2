// Stand-in for Silverlight's System.Windows.Media transforms (headless).
namespace System.Windows.Media
{
    /// <summary>
    /// This derives straight from DependencyObject and maps no points, unlike Silverlight, where
    /// Transform is a GeneralTransform with Transform and Inverse.
    /// </summary>
    public abstract class Transform : DependencyObject
    {
    }

    public sealed class TransformGroup : Transform
    {
        readonly TransformCollection children = new TransformCollection();

        /// <summary>
        /// Get-only in this stub; in Silverlight, Children can also be replaced with another
        /// collection.
        /// </summary>
        public TransformCollection Children
        {
            get { return children; }
        }
    }

    public sealed class TransformCollection : PresentationFrameworkCollection<Transform>
    {
    }

    /// <summary>
    /// There is no CenterX or CenterY here; Silverlight's ScaleTransform scales about a settable
    /// centre point.
    /// </summary>
    public sealed class ScaleTransform : Transform
    {
        public static readonly DependencyProperty ScaleXProperty = DependencyProperty.Register<ScaleTransform, double>("ScaleX", 1.0);
        public static readonly DependencyProperty ScaleYProperty = DependencyProperty.Register<ScaleTransform, double>("ScaleY", 1.0);

        public double ScaleX
        {
            get { return (double)GetValue(ScaleXProperty); }
            set { SetValue(ScaleXProperty, value); }
        }

        public double ScaleY
        {
            get { return (double)GetValue(ScaleYProperty); }
            set { SetValue(ScaleYProperty, value); }
        }
    }

    public sealed class RotateTransform : Transform
    {
        public static readonly DependencyProperty AngleProperty = DependencyProperty.Register<RotateTransform, double>("Angle");
        public static readonly DependencyProperty CenterXProperty = DependencyProperty.Register<RotateTransform, double>("CenterX");
        public static readonly DependencyProperty CenterYProperty = DependencyProperty.Register<RotateTransform, double>("CenterY");

        public double Angle
        {
            get { return (double)GetValue(AngleProperty); }
            set { SetValue(AngleProperty, value); }
        }

        public double CenterX
        {
            get { return (double)GetValue(CenterXProperty); }
            set { SetValue(CenterXProperty, value); }
        }

        public double CenterY
        {
            get { return (double)GetValue(CenterYProperty); }
            set { SetValue(CenterYProperty, value); }
        }
    }

    public sealed class TranslateTransform : Transform
    {
        public static readonly DependencyProperty XProperty = DependencyProperty.Register<TranslateTransform, double>("X");
        public static readonly DependencyProperty YProperty = DependencyProperty.Register<TranslateTransform, double>("Y");

        public double X
        {
            get { return (double)GetValue(XProperty); }
            set { SetValue(XProperty, value); }
        }

        public double Y
        {
            get { return (double)GetValue(YProperty); }
            set { SetValue(YProperty, value); }
        }
    }
}
