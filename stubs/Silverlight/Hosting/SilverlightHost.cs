// Headless stand-in for Silverlight's System.Windows.Interop.SilverlightHost and Content: the plug-in's area, 800x600 until resized.
namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public SilverlightHost()
        {
            Content = new Content();
        }

        public Content Content { get; private set; }
    }

    public sealed class Content
    {
        internal Content()
        {
            // Fixed at 800x600 in this stub; Silverlight reports the plug-in's real rendered size
            // here.
            ActualWidth = 800;
            ActualHeight = 600;
        }

        public double ActualWidth { get; private set; }
        public double ActualHeight { get; private set; }
        public event EventHandler Resized;

        internal void Resize(double width, double height)
        {
            ActualWidth = width;
            ActualHeight = height;
            if (Resized != null)
                Resized(this, EventArgs.Empty);
        }
    }
}
