// Stand-in for Silverlight's live visual tree: which elements are under the root visual, and their Loaded events.
using System.Linq;
using System.Threading;
using System.Windows.Input;

namespace System.Windows
{
    internal static class VisualTree
    {
        internal static void SetRoot(UIElement root)
        {
            SetLive(root, true);
            RaiseLoaded(root);
        }

        internal static void Attached(UIElement parent, UIElement child)
        {
            DataContextChanged(child);
            if (!parent.IsLive)
                return;
            SetLive(child, true);
            var context = SynchronizationContext.Current;
            if (context != null)
                context.Post(_ => RaiseLoaded(child), null);
            else
                RaiseLoaded(child);
        }

        internal static void Detached(UIElement child)
        {
            SetLive(child, false);
            DataContextChanged(child);
        }

        static void SetLive(UIElement e, bool live)
        {
            e.IsLive = live;
            e.LoadedRaised &= live;
            if (!live && FocusManager.Focused == e)
                FocusManager.Focused = null;
            foreach (var child in e.GetVisualChildren())
                SetLive(child, live);
        }

        // Loaded goes to each element once per joining of the tree, parents before children.
        static void RaiseLoaded(UIElement e)
        {
            if (!e.IsLive)
                return;
            if (!e.LoadedRaised)
            {
                e.LoadedRaised = true;
                var fe = e as FrameworkElement;
                if (fe != null)
                    fe.RaiseLoaded();
            }
            foreach (var child in e.GetVisualChildren().ToList())
                RaiseLoaded(child);
        }

        // Bindings without a Source follow the DataContext inherited from the parents.
        internal static void DataContextChanged(UIElement e)
        {
            if (e.Bindings != null)
                foreach (var expression in e.Bindings.Values.Where(b => b.UsesDataContext).ToList())
                    expression.Update();
            foreach (var child in e.GetVisualChildren())
                DataContextChanged(child);
        }
    }
}
