// Stand-in for Silverlight's XAML namescopes: the names one loaded .xaml declares, and FindName over them.
using System.Collections.Generic;
using System.Linq;

namespace System.Windows
{
    internal sealed class NameScope
    {
        readonly Dictionary<string, object> names = new Dictionary<string, object>();
        readonly DependencyObject root;

        internal NameScope(DependencyObject root)
        {
            this.root = root;
        }

        internal void Register(string name, object value)
        {
            names[name] = value;
        }

        // Looks in the namescope that `from` was loaded into, found through the parents of elements
        // made in code; names given in code are found by searching that scope's tree.
        internal static object FindName(DependencyObject from, string name)
        {
            DependencyObject d = from, top = from;
            for (; d != null && d.Scope == null; d = Up(d))
                top = d;
            if (d == null)
                return Search(top as UIElement, name, null);
            object found;
            return d.Scope.names.TryGetValue(name, out found) ? found : Search(d.Scope.root as UIElement, name, d.Scope);
        }

        static DependencyObject Up(DependencyObject d)
        {
            var e = d as UIElement;
            return e != null && e.VisualParent != null ? e.VisualParent : d.ResourceOwner;
        }

        static object Search(UIElement e, string name, NameScope scope)
        {
            if (e == null)
                return null;
            var fe = e as FrameworkElement;
            if (fe != null && fe.Name == name && e != (scope == null ? null : scope.root))
                return e;
            return e.GetVisualChildren().Where(c => c.Scope == null || c.Scope == scope)
                .Select(c => Search(c, name, scope)).FirstOrDefault(r => r != null);
        }
    }
}
