// Stand-in for Silverlight's System.Windows.UIElement (headless: visibility, opacity, transform, keyboard and focus events).
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows
{
    public class UIElement : DependencyObject
    {
        public static readonly DependencyProperty OpacityProperty = DependencyProperty.Register<UIElement, double>("Opacity", 1.0);
        public static readonly DependencyProperty VisibilityProperty = DependencyProperty.Register<UIElement, Visibility>("Visibility");
        public static readonly DependencyProperty RenderTransformProperty = DependencyProperty.Register<UIElement, Transform>("RenderTransform");
        public static readonly DependencyProperty RenderTransformOriginProperty = DependencyProperty.Register<UIElement, Point>("RenderTransformOrigin");

        internal UIElement VisualParent;
        internal bool IsLive, LoadedRaised;

        public double Opacity
        {
            get { return (double)GetValue(OpacityProperty); }
            set { SetValue(OpacityProperty, value); }
        }

        public Visibility Visibility
        {
            get { return (Visibility)GetValue(VisibilityProperty); }
            set { SetValue(VisibilityProperty, value); }
        }

        public Transform RenderTransform
        {
            get { return (Transform)GetValue(RenderTransformProperty); }
            set { SetValue(RenderTransformProperty, value); }
        }

        public Point RenderTransformOrigin
        {
            get { return (Point)GetValue(RenderTransformOriginProperty); }
            set { SetValue(RenderTransformOriginProperty, value); }
        }

        /// <summary>
        /// Silverlight's UIElement also raises mouse routed events such as MouseEnter and
        /// MouseLeftButtonDown; only these four events exist here, and within this class only
        /// RaiseKeyEvent and RaiseFocusEvent invoke them.
        /// </summary>
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event RoutedEventHandler GotFocus;
        public event RoutedEventHandler LostFocus;

        internal virtual IEnumerable<UIElement> GetVisualChildren()
        {
            return new UIElement[0];
        }

        internal bool IsVisibleInTree()
        {
            for (UIElement e = this; e != null; e = e.VisualParent)
                if (e.Visibility != Visibility.Visible)
                    return false;
            return true;
        }

        // Raises KeyDown or KeyUp here, then on each parent in turn until a handler sets Handled.
        internal void RaiseKeyEvent(bool down, Key key)
        {
            var args = new KeyEventArgs(key) { OriginalSource = this };
            // The walk stops at the first handler that sets Handled; Silverlight's AddHandler with
            // handledEventsToo, which lets a parent still see a handled key, has no counterpart
            // here.
            for (UIElement e = this; e != null && !args.Handled; e = e.VisualParent)
            {
                KeyEventHandler handler = down ? e.KeyDown : e.KeyUp;
                if (handler != null)
                    handler(e, args);
            }
        }

        // GotFocus and LostFocus bubble to the parents, as in Silverlight.
        internal void RaiseFocusEvent(bool got)
        {
            var args = new RoutedEventArgs { OriginalSource = this };
            for (UIElement e = this; e != null; e = e.VisualParent)
            {
                RoutedEventHandler handler = got ? e.GotFocus : e.LostFocus;
                if (handler != null)
                    handler(e, args);
            }
        }

        // Change callback of a property that holds a child element, such as Content.
        internal static void ChildChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is UIElement)
                ((UIElement)d).ReleaseChild((UIElement)e.OldValue);
            if (e.NewValue is UIElement)
                ((UIElement)d).AdoptChild((UIElement)e.NewValue);
        }

        internal void AdoptChild(UIElement child)
        {
            if (child.VisualParent != null)
                throw new InvalidOperationException("Element is already the child of another element.");
            child.VisualParent = this;
            VisualTree.Attached(this, child);
        }

        internal void ReleaseChild(UIElement child)
        {
            child.VisualParent = null;
            VisualTree.Detached(child);
        }
    }
}
