// Stand-in for Silverlight's System.Windows.Media brushes and gradient stops (headless).
namespace System.Windows.Media
{
    /// <summary>
    /// Silverlight's Brush also has Opacity, Transform and RelativeTransform, which this stub
    /// lacks.
    /// </summary>
    public abstract class Brush : DependencyObject
    {
    }

    public sealed class SolidColorBrush : Brush
    {
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register<SolidColorBrush, Color>("Color");

        public SolidColorBrush() { }

        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }
    }

    public abstract class GradientBrush : Brush
    {
        readonly GradientStopCollection stops = new GradientStopCollection();

        /// <summary>
        /// Get-only here and not a dependency property; Silverlight's GradientStops can also be
        /// set.
        /// </summary>
        public GradientStopCollection GradientStops
        {
            get { return stops; }
        }
    }

    public sealed class LinearGradientBrush : GradientBrush
    {
    }

    public sealed class RadialGradientBrush : GradientBrush
    {
    }

    public sealed class GradientStop : DependencyObject
    {
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register<GradientStop, Color>("Color");
        public static readonly DependencyProperty OffsetProperty = DependencyProperty.Register<GradientStop, double>("Offset");

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        public double Offset
        {
            get { return (double)GetValue(OffsetProperty); }
            set { SetValue(OffsetProperty, value); }
        }
    }

    public sealed class GradientStopCollection : PresentationFrameworkCollection<GradientStop>
    {
    }
}
