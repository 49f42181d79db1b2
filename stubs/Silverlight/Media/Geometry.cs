// Stand-in for Silverlight's System.Windows.Media geometries, path figures and point collections (headless).
namespace System.Windows.Media
{
    public abstract class Geometry : DependencyObject
    {
    }

    /// <summary>
    /// Empty in this stub; Silverlight's LineGeometry carries StartPoint and EndPoint.
    /// </summary>
    public sealed class LineGeometry : Geometry
    {
    }

    public sealed class PathGeometry : Geometry
    {
        PathFigureCollection figures = new PathFigureCollection();

        public PathFigureCollection Figures
        {
            get { return figures; }
            set { figures = value; }
        }
    }

    public sealed class PathFigure : DependencyObject
    {
        PathSegmentCollection segments = new PathSegmentCollection();

        /// <summary>
        /// These are plain properties here; in Silverlight they are dependency properties.
        /// </summary>
        public bool IsClosed { get; set; }
        public Point StartPoint { get; set; }

        public PathSegmentCollection Segments
        {
            get { return segments; }
            set { segments = value; }
        }
    }

    public sealed class PathFigureCollection : PresentationFrameworkCollection<PathFigure>
    {
    }

    public abstract class PathSegment : DependencyObject
    {
    }

    public sealed class LineSegment : PathSegment
    {
        public Point Point { get; set; }
    }

    public sealed class PathSegmentCollection : PresentationFrameworkCollection<PathSegment>
    {
    }

    public sealed class PointCollection : PresentationFrameworkCollection<Point>
    {
    }
}
