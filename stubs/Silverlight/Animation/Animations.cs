// Headless stand-in for Silverlight's System.Windows.Media.Animation.DoubleAnimation and ColorAnimation (From/To), and the property an animation drives.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace System.Windows.Media.Animation
{
    public sealed class DoubleAnimation : Timeline
    {
        public double? From { get; set; }
        public double? To { get; set; }

        internal override void ApplySimple(double s, double d)
        {
            double p = Progress(s, d);
            Animated.Animate(b =>
            {
                double from = From ?? (double)b;
                return from + ((To ?? (double)b) - from) * p;
            });
        }
    }

    public sealed class ColorAnimation : Timeline
    {
        public Color? From { get; set; }
        public Color? To { get; set; }

        internal override void ApplySimple(double s, double d)
        {
            double p = Progress(s, d);
            Animated.Animate(b =>
            {
                Color from = From ?? (Color)b, to = To ?? (Color)b;
                Func<byte, byte, byte> mix = (x, y) => (byte)Math.Round(x + (y - x) * p);
                return Color.FromArgb(mix(from.A, to.A), mix(from.R, to.R), mix(from.G, to.G), mix(from.B, to.B));
            });
        }
    }

    // The property a path such as "Opacity", "(Canvas.Left)" or "(UIElement.RenderTransform).(TransformGroup.Children)[0].(RotateTransform.Angle)"
    // names from a target. The value it had outside the animation (also one code sets meanwhile) comes back on Stop.
    internal sealed class AnimatedProperty
    {
        readonly object target;
        readonly DependencyProperty property;
        readonly PropertyInfo clr;
        object baseValue, last;

        internal AnimatedProperty(object target, string path)
        {
            List<string> steps = Steps(path);
            for (int i = 0; ; i++)
            {
                string step = steps[i].Trim();
                int bracket = step.IndexOf('['), index = bracket < 0 ? -1 : int.Parse(step.Substring(bracket + 1).TrimEnd(']'));
                step = (bracket < 0 ? step : step.Substring(0, bracket)).TrimStart('(').TrimEnd(')');
                int dot = step.LastIndexOf('.');
                string name = step.Substring(dot + 1);
                Type owner = dot < 0 ? target.GetType() : typeof(Timeline).Assembly.GetTypes().FirstOrDefault(t => t.IsPublic && t.Name == step.Substring(0, dot));
                FieldInfo field = owner == null ? null : owner.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
                this.target = target;
                property = field == null || !(target is DependencyObject) ? null : field.GetValue(null) as DependencyProperty;
                // When the name is not a dependency property of the target, this stub falls back
                // to a public CLR property of that name and reads and writes it by reflection;
                // Silverlight animates only dependency properties and fails on such a path.
                clr = property == null ? target.GetType().GetProperty(name) : null;
                if (property == null && clr == null)
                    throw new InvalidOperationException("Cannot resolve TargetProperty " + path + " on " + target.GetType().Name + ".");
                if (i == steps.Count - 1)
                    break;
                target = Get();
                if (index >= 0)
                    target = ((IList)target)[index];
            }
            baseValue = Get();
        }

        static List<string> Steps(string path)
        {
            var steps = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i < path.Length; i++)
            {
                if (path[i] == '(')
                    depth++;
                else if (path[i] == ')')
                    depth--;
                else if (path[i] == '.' && depth == 0)
                {
                    steps.Add(path.Substring(start, i - start));
                    start = i + 1;
                }
            }
            steps.Add(path.Substring(start));
            return steps;
        }

        object Get()
        {
            return property != null ? ((DependencyObject)target).GetValue(property) : clr.GetValue(target);
        }

        void Set(object value)
        {
            if (property != null)
                ((DependencyObject)target).SetValue(property, value);
            else
                clr.SetValue(target, value);
        }

        internal void Animate(Func<object, object> value)
        {
            object now = Get();
            if (last != null && !Equals(now, last))
                baseValue = now;
            last = value(baseValue);
            Set(last);
        }

        internal void Restore()
        {
            if (last != null && Equals(Get(), last))
                Set(baseValue);
            last = null;
        }
    }
}
