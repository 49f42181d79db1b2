// Stand-in for Silverlight's ItemsControl and ListBox (headless: one generated row per item, from ItemTemplate).
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace System.Windows.Controls
{
    public class ItemsControl : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register<ItemsControl, IEnumerable>("ItemsSource", null, (d, e) =>
        {
            var self = (ItemsControl)d;
            if (e.OldValue is INotifyCollectionChanged)
                ((INotifyCollectionChanged)e.OldValue).CollectionChanged -= self.ItemsChanged;
            if (e.NewValue is INotifyCollectionChanged)
                ((INotifyCollectionChanged)e.NewValue).CollectionChanged += self.ItemsChanged;
            self.Generate();
        });
        public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.Register<ItemsControl, DataTemplate>("ItemTemplate", null,
            (d, e) => ((ItemsControl)d).Generate());

        readonly List<UIElement> rows = new List<UIElement>();

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        void ItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Generate();
        }

        /// <summary>
        /// Any collection change rebuilds all rows, so every item gets a new element, whereas
        /// Silverlight updates only the items the change touches.
        /// </summary>
        void Generate()
        {
            foreach (var row in rows)
                ReleaseChild(row);
            rows.Clear();
            if (ItemsSource == null)
                return;
            foreach (object item in ItemsSource)
            {
                var row = item as UIElement ?? (ItemTemplate != null ? (UIElement)ItemTemplate.LoadContent() : new TextBlock { Text = Convert.ToString(item) });
                var element = row as FrameworkElement;
                if (element != null && row != item)
                    element.DataContext = item;
                rows.Add(row);
                AdoptChild(row);
            }
        }

        internal override IEnumerable<UIElement> GetVisualChildren()
        {
            return rows;
        }
    }

    /// <summary>
    /// Adds nothing here: unlike Silverlight's ListBox, there is no selection and no ListBoxItem
    /// container around each item.
    /// </summary>
    public class ListBox : ItemsControl
    {
    }
}

namespace System.Windows
{
    public abstract class FrameworkTemplate : DependencyObject
    {
    }

    public class DataTemplate : FrameworkTemplate
    {
        // The template's XAML content, kept by the loader and built anew by each LoadContent call.
        internal Func<DependencyObject> Build;

        public DependencyObject LoadContent()
        {
            return Build == null ? null : Build();
        }
    }
}
