// Headless stand-in for Silverlight's System.Windows.Application (the plug-in's side: start-up, root visual, host, resources, events).
using System.IO;
using System.Windows.Interop;
using System.Windows.Resources;

namespace System.Windows
{
    public partial class Application
    {
        UIElement rootVisual;

        public Application()
        {
            Current = this;
            Host = new SilverlightHost();
            Resources = new ResourceDictionary();
        }

        public static Application Current { get; private set; }
        public SilverlightHost Host { get; private set; }
        public ResourceDictionary Resources { get; set; }

        // Can be set once; the plug-in then shows the element and raises Loaded on its tree.
        public UIElement RootVisual
        {
            get { return rootVisual; }
            set
            {
                if (rootVisual != null || value == null)
                    return;
                rootVisual = value;
                VisualTree.SetRoot(value);
            }
        }

        public event StartupEventHandler Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        internal void OnStartup()
        {
            if (Startup != null)
                Startup(this, new StartupEventArgs());
        }

        internal void OnExit()
        {
            if (Exit != null)
                Exit(this, EventArgs.Empty);
        }

        internal bool OnUnhandledException(Exception e)
        {
            var args = new ApplicationUnhandledExceptionEventArgs(e, false);
            if (UnhandledException != null)
                UnhandledException(this, args);
            return args.Handled;
        }

        // A file of the site (the game's output folder), or null when there is none.
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            // An assembly resource URI of the ;component/ form, which Silverlight reads from
            // inside that assembly, is taken as a plain file path here.
            string path = PluginHost.Resolve(uriResource).LocalPath;
            return File.Exists(path) ? new StreamResourceInfo(File.OpenRead(path), null) : null;
        }
    }

    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public sealed class StartupEventArgs : EventArgs
    {
        internal StartupEventArgs()
        {
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            ExceptionObject = ex;
            Handled = handled;
        }

        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        /// <summary>
        /// The content type is dropped; Silverlight's StreamResourceInfo keeps it as ContentType.
        /// </summary>
        public StreamResourceInfo(IO.Stream stream, string contentType)
        {
            Stream = stream;
        }

        public IO.Stream Stream { get; private set; }
    }
}
