// Headless stand-in for Silverlight's media companion types: MediaElementState, TimelineMarker(+Collection), TimelineMarkerRoutedEventArgs/Handler, ExceptionRoutedEventArgs.
namespace System.Windows.Media
{
    /// <summary>
    /// Has six states only, where Silverlight's enum also has Individualizing and AcquiringLicense,
    /// which it uses while licensing protected media.
    /// </summary>
    public enum MediaElementState
    {
        Closed,
        Opening,
        Buffering,
        Playing,
        Paused,
        Stopped
    }

    public sealed class TimelineMarker : DependencyObject
    {
        public string Text { get; set; }
        public string Type { get; set; }
        public TimeSpan Time { get; set; }
    }

    public sealed class TimelineMarkerCollection : PresentationFrameworkCollection<TimelineMarker>
    {
        internal TimelineMarkerCollection()
        {
        }
    }

    public class TimelineMarkerRoutedEventArgs : RoutedEventArgs
    {
        internal TimelineMarkerRoutedEventArgs(TimelineMarker marker)
        {
            Marker = marker;
        }

        public TimelineMarker Marker { get; private set; }
    }

    public delegate void TimelineMarkerRoutedEventHandler(object sender, TimelineMarkerRoutedEventArgs e);
}

namespace System.Windows
{
    public class ExceptionRoutedEventArgs : RoutedEventArgs
    {
        internal ExceptionRoutedEventArgs(Exception error)
        {
            ErrorException = error;
        }

        public Exception ErrorException { get; private set; }
    }
}
