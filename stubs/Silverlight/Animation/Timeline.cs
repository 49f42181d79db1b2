// Headless stand-in for Silverlight's System.Windows.Media.Animation.Timeline, TimelineCollection, ClockState, RepeatBehavior and System.Windows.Duration.
using System.Globalization;

namespace System.Windows.Media.Animation
{
    public enum ClockState
    {
        Active,
        Filling,
        Stopped
    }

    public abstract class Timeline : DependencyObject
    {
        internal DependencyObject Target;
        internal string TargetName;
        internal PropertyPath TargetProperty;
        internal AnimatedProperty Animated;

        internal Timeline()
        {
            BeginTime = TimeSpan.Zero;
            RepeatBehavior = new RepeatBehavior(1);
        }

        /// <summary>
        /// Silverlight timelines also have SpeedRatio and FillBehavior; this stub has neither, so
        /// every timeline runs at normal speed and holds its end value.
        /// </summary>
        public bool AutoReverse { get; set; }
        public TimeSpan? BeginTime { get; set; }
        public Duration Duration { get; set; }
        public RepeatBehavior RepeatBehavior { get; set; }
        public event EventHandler Completed;

        internal void OnCompleted()
        {
            if (Completed != null)
                Completed(this, EventArgs.Empty);
        }

        // An animation's Automatic duration is one second.
        internal virtual double NaturalSeconds
        {
            get { return 1; }
        }

        double Simple
        {
            get { return Duration.HasTimeSpan ? Duration.TimeSpan.TotalSeconds : Duration.IsForever ? double.PositiveInfinity : NaturalSeconds; }
        }

        internal double Total
        {
            get
            {
                double iteration = Simple * (AutoReverse ? 2 : 1);
                RepeatBehavior r = RepeatBehavior;
                return iteration == 0 ? 0 : r.HasCount ? iteration * r.Count : r.HasDuration ? r.Duration.TotalSeconds : double.PositiveInfinity;
            }
        }

        internal double End
        {
            get { return BeginTime == null ? 0 : BeginTime.Value.TotalSeconds + Total; }
        }

        // Shows the timeline at t seconds after its parent began: repeats, reverses, and holds its end.
        internal void Apply(double t)
        {
            if (BeginTime == null || (t -= BeginTime.Value.TotalSeconds) < 0)
                return;
            double d = Simple, iteration = AutoReverse ? 2 * d : d, total = Total, s;
            if (d == 0 || double.IsInfinity(d))
                s = Math.Min(t, d);
            else
            {
                if (t < total)
                    s = t % iteration;
                else
                {
                    double rest = RepeatBehavior.HasCount ? (RepeatBehavior.Count - Math.Ceiling(RepeatBehavior.Count) + 1) * iteration : total % iteration;
                    s = rest == 0 ? iteration : rest;
                }
                if (s > d)
                    s = 2 * d - s;
            }
            ApplySimple(s, d);
        }

        internal abstract void ApplySimple(double s, double d);

        internal static double Progress(double s, double d)
        {
            return d == 0 ? 1 : double.IsInfinity(d) ? 0 : s / d;
        }

        // Finds the target (own Target, own TargetName, else the parent's) and property path.
        internal void Resolve(Storyboard root, DependencyObject target, string path)
        {
            if (Target != null)
                target = Target;
            else if (TargetName != null)
            {
                target = NameScope.FindName(root, TargetName) as DependencyObject;
                if (target == null)
                    throw new InvalidOperationException("Cannot resolve TargetName " + TargetName + ".");
            }
            if (TargetProperty != null)
                path = TargetProperty.Path;
            ResolveTarget(root, target, path);
        }

        internal virtual void ResolveTarget(Storyboard root, DependencyObject target, string path)
        {
            if (target == null || path == null)
                throw new InvalidOperationException("An animation needs Storyboard.TargetName or Target, and Storyboard.TargetProperty.");
            Animated = new AnimatedProperty(target, path);
        }

        internal virtual void Restore()
        {
            if (Animated != null)
                Animated.Restore();
        }
    }

    public sealed class TimelineCollection : PresentationFrameworkCollection<Timeline>
    {
        internal TimelineCollection()
        {
        }
    }

    public struct RepeatBehavior
    {
        readonly double count;
        readonly TimeSpan duration;
        readonly byte kind;

        /// <summary>
        /// These constructors are internal in this stub, so code outside it gets a RepeatBehavior
        /// only from Forever or Parse; Silverlight's RepeatBehavior(double) and
        /// RepeatBehavior(TimeSpan) constructors are public.
        /// </summary>
        internal RepeatBehavior(double count) : this(count, TimeSpan.Zero, 0) { }
        internal RepeatBehavior(TimeSpan duration) : this(0, duration, 1) { }

        RepeatBehavior(double count, TimeSpan duration, byte kind)
        {
            this.count = count;
            this.duration = duration;
            this.kind = kind;
        }

        public static RepeatBehavior Forever
        {
            get { return new RepeatBehavior(0, TimeSpan.Zero, 2); }
        }

        /// <summary>
        /// HasCount, HasDuration, Count and Duration are internal in this stub, while Silverlight's
        /// RepeatBehavior exposes them publicly.
        /// </summary>
        internal bool HasCount { get { return kind == 0; } }
        internal bool HasDuration { get { return kind == 1; } }
        internal double Count { get { return count; } }
        internal TimeSpan Duration { get { return duration; } }

        // XAML text: "Forever", "3x" or a time span.
        public static RepeatBehavior Parse(string text)
        {
            text = text.Trim();
            return text == "Forever" ? Forever : text.EndsWith("x") ? new RepeatBehavior(double.Parse(text.TrimEnd('x'), CultureInfo.InvariantCulture))
                : new RepeatBehavior(TimeSpan.Parse(text, CultureInfo.InvariantCulture));
        }
    }
}

namespace System.Windows
{
    public struct Duration
    {
        readonly TimeSpan time;
        readonly byte kind;

        public Duration(TimeSpan timeSpan)
        {
            time = timeSpan;
            kind = 1;
        }

        Duration(byte kind)
        {
            time = TimeSpan.Zero;
            this.kind = kind;
        }

        public static Duration Automatic
        {
            get { return new Duration(0); }
        }

        public static Duration Forever
        {
            get { return new Duration(2); }
        }

        public bool HasTimeSpan
        {
            get { return kind == 1; }
        }

        internal bool IsForever
        {
            get { return kind == 2; }
        }

        public TimeSpan TimeSpan
        {
            get
            {
                if (kind != 1)
                    throw new InvalidOperationException("This Duration is " + (kind == 0 ? "Automatic" : "Forever") + " and has no TimeSpan.");
                return time;
            }
        }

        public static implicit operator Duration(TimeSpan timeSpan)
        {
            return new Duration(timeSpan);
        }

        // XAML text: "Automatic", "Forever" or a time span such as "0:0:2".
        public static Duration Parse(string text)
        {
            text = text.Trim();
            return text == "Automatic" ? Automatic : text == "Forever" ? Forever : new Duration(TimeSpan.Parse(text, CultureInfo.InvariantCulture));
        }
    }
}
