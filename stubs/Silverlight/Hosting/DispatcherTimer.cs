// Headless stand-in for Silverlight's System.Windows.Threading.DispatcherTimer, ticked by the plug-in's frame clock on the UI thread.
using System.Windows.Interop;

namespace System.Windows.Threading
{
    public class DispatcherTimer : IFrameClient
    {
        TimeSpan interval, due;

        // Zero ticks on every frame.
        public TimeSpan Interval
        {
            get { return interval; }
            set
            {
                interval = value;
                due = PluginHost.Now + value;
            }
        }

        public bool IsEnabled { get; private set; }
        public event EventHandler Tick;

        public void Start()
        {
            if (IsEnabled)
                return;
            IsEnabled = true;
            due = PluginHost.Now + interval;
            // Without a running PluginHost this enables the timer but it never ticks, unlike
            // Silverlight's timer.
            PluginHost.AddClient(this);
        }

        public void Stop()
        {
            IsEnabled = false;
            PluginHost.RemoveClient(this);
        }

        void IFrameClient.OnFrame(TimeSpan now)
        {
            if (now < due)
                return;
            due = now + interval;
            if (Tick != null)
                Tick(this, EventArgs.Empty);
        }
    }
}
