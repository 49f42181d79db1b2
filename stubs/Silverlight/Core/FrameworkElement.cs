// Stand-in for Silverlight's System.Windows.FrameworkElement (headless: size, name, parent, resources, Loaded, binding).
using System.Windows.Data;

namespace System.Windows
{
    public class FrameworkElement : UIElement
    {
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register<FrameworkElement, double>("Width", double.NaN);
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register<FrameworkElement, double>("Height", double.NaN);
        public static readonly DependencyProperty NameProperty = DependencyProperty.Register<FrameworkElement, string>("Name", "");
        public static readonly DependencyProperty HorizontalAlignmentProperty = DependencyProperty.Register<FrameworkElement, HorizontalAlignment>("HorizontalAlignment", HorizontalAlignment.Stretch);
        public static readonly DependencyProperty DataContextProperty = DependencyProperty.Register<FrameworkElement, object>("DataContext", null,
            (d, e) => VisualTree.DataContextChanged((UIElement)d));

        ResourceDictionary resources;

        /// <summary>
        /// Width and Height are only stored, and with no layout there is no ActualWidth or
        /// ActualHeight, which Silverlight's FrameworkElement has.
        /// </summary>
        public double Width
        {
            get { return (double)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        public double Height
        {
            get { return (double)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public HorizontalAlignment HorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(HorizontalAlignmentProperty); }
            set { SetValue(HorizontalAlignmentProperty, value); }
        }

        public object DataContext
        {
            get { return GetValue(DataContextProperty); }
            set { SetValue(DataContextProperty, value); }
        }

        public DependencyObject Parent
        {
            get { return VisualParent; }
        }

        public ResourceDictionary Resources
        {
            get { return resources ?? (resources = new ResourceDictionary { Owner = this }); }
        }

        public event RoutedEventHandler Loaded;

        internal void RaiseLoaded()
        {
            if (Loaded != null)
                Loaded(this, new RoutedEventArgs { OriginalSource = this });
        }

        public object FindName(string name)
        {
            return NameScope.FindName(this, name);
        }

        /// <summary>
        /// Returns nothing, unlike Silverlight's SetBinding, which returns the
        /// BindingExpressionBase it creates.
        /// </summary>
        public void SetBinding(DependencyProperty dp, Binding binding)
        {
            SetBindingCore(dp, binding);
        }

        internal override object GetDefaultValue(DependencyProperty dp)
        {
            var parent = VisualParent as FrameworkElement;
            return dp == DataContextProperty && parent != null ? parent.DataContext : base.GetDefaultValue(dp);
        }
    }
}
