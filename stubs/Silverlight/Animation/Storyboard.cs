// Headless stand-in for Silverlight's System.Windows.Media.Animation.Storyboard, advanced by the plug-in's frame clock.
using System.Linq;
using System.Windows.Interop;

namespace System.Windows.Media.Animation
{
    public sealed class Storyboard : Timeline, IFrameClient
    {
        ClockState state = ClockState.Stopped;
        TimeSpan start;
        TimeSpan? paused;

        public Storyboard()
        {
            Children = new TimelineCollection();
        }

        public TimelineCollection Children { get; private set; }

        public static void SetTarget(Timeline timeline, DependencyObject target)
        {
            timeline.Target = target;
        }

        public static void SetTargetName(Timeline element, string name)
        {
            element.TargetName = name;
        }

        public static void SetTargetProperty(Timeline element, PropertyPath path)
        {
            element.TargetProperty = path;
        }

        // Begins from the start, also when already running; the values it animates show from the next frame.
        public void Begin()
        {
            if (state == ClockState.Stopped)
                Resolve(this, null, null);
            start = PluginHost.Now;
            paused = null;
            state = ClockState.Active;
            PluginHost.AddClient(this);
        }

        // Stops and gives the animated properties back their values from outside the animation.
        public void Stop()
        {
            if (state == ClockState.Stopped)
                return;
            state = ClockState.Stopped;
            paused = null;
            PluginHost.RemoveClient(this);
            Restore();
        }

        public void Pause()
        {
            if (state != ClockState.Stopped && paused == null)
                paused = PluginHost.Now - start;
        }

        public void Resume()
        {
            if (paused != null)
            {
                start = PluginHost.Now - paused.Value;
                paused = null;
            }
        }

        public void Seek(TimeSpan offset)
        {
            if (state == ClockState.Stopped)
                return;
            if (paused != null)
                paused = offset;
            else
                start = PluginHost.Now - offset;
            state = ClockState.Active;
            PluginHost.AddClient(this);
        }

        public ClockState GetCurrentState()
        {
            return state;
        }

        void IFrameClient.OnFrame(TimeSpan now)
        {
            double t = (paused ?? now - start).TotalSeconds;
            Apply(t);
            if (paused == null && t >= End)
            {
                // The storyboard always holds its end values here, because this stub has no
                // FillBehavior; in Silverlight, FillBehavior.Stop makes the animated properties go
                // back to their values from outside the animation when the storyboard ends.
                state = ClockState.Filling;
                PluginHost.RemoveClient(this);
                OnCompleted();
            }
        }

        // With no children the storyboard lasts no time at all and completes on the next frame.
        internal override double NaturalSeconds
        {
            get { return Children.Count == 0 ? 0 : Children.Max(c => c.End); }
        }

        internal override void ApplySimple(double s, double d)
        {
            foreach (Timeline child in Children)
                child.Apply(s);
        }

        internal override void ResolveTarget(Storyboard root, DependencyObject target, string path)
        {
            foreach (Timeline child in Children)
                child.Resolve(root, target, path);
        }

        internal override void Restore()
        {
            foreach (Timeline child in Children)
                child.Restore();
        }
    }
}
