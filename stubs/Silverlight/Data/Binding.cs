// Stand-in for Silverlight's System.Windows.Data binding types (Binding, BindingMode, IValueConverter), headless.
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Markup;

namespace System.Windows.Data
{
    public enum BindingMode
    {
        OneWay = 1,
        OneTime = 2,
        TwoWay = 3
    }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    /// <summary>
    /// Silverlight's Binding also has ElementName, RelativeSource, ConverterParameter and
    /// FallbackValue; only these four settings exist here.
    /// </summary>
    public class Binding
    {
        public Binding()
        {
            Mode = BindingMode.OneWay;
        }

        public object Source { get; set; }
        public PropertyPath Path { get; set; }
        public BindingMode Mode { get; set; }
        public IValueConverter Converter { get; set; }
    }

    // Keeps one target property up to date with its source: follows INotifyPropertyChanged at every
    // step of the path, and the inherited DataContext when the binding has no Source.
    internal sealed class BindingExpression
    {
        readonly FrameworkElement target;
        readonly DependencyProperty property;
        readonly Binding binding;
        readonly List<INotifyPropertyChanged> hooked = new List<INotifyPropertyChanged>();

        internal BindingExpression(FrameworkElement target, DependencyProperty property, Binding binding)
        {
            this.target = target;
            this.property = property;
            this.binding = binding;
        }

        internal bool UsesDataContext
        {
            get { return binding.Source == null; }
        }

        /// <summary>
        /// Values flow only from source to target: nothing in this class writes to the source or
        /// calls ConvertBack, while Silverlight's TwoWay mode writes target changes back.
        /// </summary>
        internal void Update()
        {
            Detach();
            object value = binding.Source ?? target.DataContext;
            string path = binding.Path == null ? "" : binding.Path.Path;
            foreach (string step in path.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (value == null)
                    break;
                var notify = value as INotifyPropertyChanged;
                if (notify != null && binding.Mode != BindingMode.OneTime)
                {
                    notify.PropertyChanged += SourceChanged;
                    hooked.Add(notify);
                }
                var info = value.GetType().GetProperty(step);
                value = info == null ? null : info.GetValue(value, null);
            }
            if (binding.Converter != null)
                value = binding.Converter.Convert(value, property.PropertyType, null, CultureInfo.CurrentCulture);
            target.SetValueCore(property, Coerce(value, property.PropertyType, property.DefaultValue));
        }

        void SourceChanged(object sender, PropertyChangedEventArgs e)
        {
            Update();
        }

        internal void Detach()
        {
            foreach (var notify in hooked)
                notify.PropertyChanged -= SourceChanged;
            hooked.Clear();
        }

        static object Coerce(object value, Type type, object fallback)
        {
            if (value == null)
                return fallback;
            if (type.IsInstanceOfType(value))
                return value;
            if (type == typeof(string))
                return System.Convert.ToString(value, CultureInfo.CurrentCulture);
            if (value is string)
                return XamlValues.Convert((string)value, type);
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(Nullable.GetUnderlyingType(type) ?? type))
                return System.Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
            return value;
        }
    }
}
