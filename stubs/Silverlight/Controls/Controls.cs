// Stand-in for Silverlight's System.Windows.Controls controls: Control, ContentControl, Button, TextBox, TextBlock, UserControl (headless).
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register<Control, bool>("IsEnabled", true);

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        // Silverlight's IsTabStop default: a control can take focus, a UserControl cannot.
        internal virtual bool IsTabStop
        {
            // Fixed for each class and cannot be set, unlike Silverlight, where IsTabStop is a
            // public dependency property that any control can change.
            get { return true; }
        }

        public bool Focus()
        {
            if (!IsTabStop || !IsEnabled || !IsLive || !IsVisibleInTree())
                return false;
            var old = FocusManager.Focused;
            if (old != this)
            {
                FocusManager.Focused = this;
                if (old != null)
                    old.RaiseFocusEvent(false);
                RaiseFocusEvent(true);
            }
            return true;
        }
    }

    public class ContentControl : Control
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register<ContentControl, object>("Content", null, ChildChanged);

        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        internal override IEnumerable<UIElement> GetVisualChildren()
        {
            var child = Content as UIElement;
            // Content that is not a UIElement, such as a string, adds no visual child here, while
            // Silverlight would show it through a generated TextBlock.
            return child == null ? new UIElement[0] : new[] { child };
        }
    }

    public class Button : ButtonBase
    {
    }

    public class UserControl : Control
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register<UserControl, UIElement>("Content", null, ChildChanged);

        public UIElement Content
        {
            get { return (UIElement)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        internal override bool IsTabStop
        {
            get { return false; }
        }

        internal override IEnumerable<UIElement> GetVisualChildren()
        {
            return Content == null ? new UIElement[0] : new[] { Content };
        }
    }

    /// <summary>
    /// Keeps only Text and IsReadOnly, with no selection, MaxLength or key handling as
    /// Silverlight's TextBox has.
    /// </summary>
    public class TextBox : Control
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register<TextBox, string>("Text", "");
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register<TextBox, bool>("IsReadOnly");

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }
    }

    public sealed class TextBlock : FrameworkElement
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register<TextBlock, string>("Text", "");
        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register<TextBlock, Brush>("Foreground", new SolidColorBrush(Color.FromArgb(255, 0, 0, 0)));
        public static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register<TextBlock, double>("FontSize", 11.0);
        public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register<TextBlock, TextAlignment>("TextAlignment", TextAlignment.Left);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public Brush Foreground
        {
            get { return (Brush)GetValue(ForegroundProperty); }
            set { SetValue(ForegroundProperty, value); }
        }

        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public TextAlignment TextAlignment
        {
            get { return (TextAlignment)GetValue(TextAlignmentProperty); }
            set { SetValue(TextAlignmentProperty, value); }
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    public abstract class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        // A click focuses the button and raises Click, as a mouse click does in Silverlight.
        internal void RaiseClick()
        {
            Focus();
            if (Click != null)
                Click(this, new RoutedEventArgs { OriginalSource = this });
        }
    }
}
