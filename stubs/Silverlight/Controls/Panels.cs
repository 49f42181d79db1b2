// Stand-in for Silverlight's System.Windows.Controls panels: Panel, Canvas, Grid and UIElementCollection (headless).
using System.Collections.Generic;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public sealed class UIElementCollection : PresentationFrameworkCollection<UIElement>
    {
        readonly UIElement owner;

        internal UIElementCollection(UIElement owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            owner.AdoptChild(item);
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            owner.ReleaseChild(this[index]);
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, UIElement item)
        {
            RemoveItem(index);
            InsertItem(index, item);
        }

        protected override void ClearItems()
        {
            foreach (var child in this)
                owner.ReleaseChild(child);
            base.ClearItems();
        }
    }

    public abstract class Panel : FrameworkElement
    {
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register<Panel, Brush>("Background");

        protected Panel()
        {
            Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; private set; }

        public Brush Background
        {
            get { return (Brush)GetValue(BackgroundProperty); }
            set { SetValue(BackgroundProperty, value); }
        }

        internal override IEnumerable<UIElement> GetVisualChildren()
        {
            return Children;
        }
    }

    public class Canvas : Panel
    {
        /// <summary>
        /// Unlike Silverlight's Canvas, there are no GetLeft or SetLeft-style accessors here, so
        /// these values are read and set only through GetValue and SetValue.
        /// </summary>
        public static readonly DependencyProperty LeftProperty = DependencyProperty.RegisterAttached("Left", typeof(double), typeof(Canvas), null);
        public static readonly DependencyProperty TopProperty = DependencyProperty.RegisterAttached("Top", typeof(double), typeof(Canvas), null);
        public static readonly DependencyProperty ZIndexProperty = DependencyProperty.RegisterAttached("ZIndex", typeof(int), typeof(Canvas), null);
    }

    public class Grid : Panel
    {
        /// <summary>
        /// As with Canvas, there are no GetRow or SetRow-style accessors here, and Silverlight's
        /// RowSpan is absent.
        /// </summary>
        public static readonly DependencyProperty RowProperty = DependencyProperty.RegisterAttached("Row", typeof(int), typeof(Grid), null);
        public static readonly DependencyProperty ColumnProperty = DependencyProperty.RegisterAttached("Column", typeof(int), typeof(Grid), null);
        public static readonly DependencyProperty ColumnSpanProperty = DependencyProperty.RegisterAttached("ColumnSpan", typeof(int), typeof(Grid), new PropertyMetadata(1));

        public Grid()
        {
            RowDefinitions = new RowDefinitionCollection();
            ColumnDefinitions = new ColumnDefinitionCollection();
        }

        public RowDefinitionCollection RowDefinitions { get; private set; }
        public ColumnDefinitionCollection ColumnDefinitions { get; private set; }
    }

    public sealed class RowDefinition : DependencyObject
    {
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register<RowDefinition, GridLength>("Height", new GridLength(1, GridUnitType.Star));

        public GridLength Height
        {
            get { return (GridLength)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }
    }

    public sealed class ColumnDefinition : DependencyObject
    {
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register<ColumnDefinition, GridLength>("Width", new GridLength(1, GridUnitType.Star));

        public GridLength Width
        {
            get { return (GridLength)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }
    }

    public sealed class RowDefinitionCollection : PresentationFrameworkCollection<RowDefinition>
    {
    }

    public sealed class ColumnDefinitionCollection : PresentationFrameworkCollection<ColumnDefinition>
    {
    }
}

namespace System.Windows
{
    public enum GridUnitType
    {
        Auto,
        Pixel,
        Star
    }

    public struct GridLength
    {
        /// <summary>
        /// Only this constructor exists here, while Silverlight's GridLength also has a pixel-only
        /// constructor, GridLength.Auto, and IsAuto, IsStar and IsAbsolute.
        /// </summary>
        public GridLength(double value, GridUnitType type) : this()
        {
            Value = value;
            GridUnitType = type;
        }

        public double Value { get; private set; }
        public GridUnitType GridUnitType { get; private set; }
    }
}
