// Stand-in for Silverlight's System.Windows.DependencyObject and its property system (headless).
using System.Collections.Generic;
using System.Windows.Data;

namespace System.Windows
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public sealed class DependencyPropertyChangedEventArgs : EventArgs
    {
        internal DependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue)
        {
            Property = property;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public DependencyProperty Property { get; private set; }
        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }

    public class PropertyMetadata
    {
        internal readonly object DefaultValue;
        internal readonly PropertyChangedCallback Changed;

        public PropertyMetadata(object defaultValue) : this(defaultValue, null) { }
        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback) : this(null, propertyChangedCallback) { }

        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue;
            Changed = propertyChangedCallback;
        }
    }

    /// <summary>
    /// Unlike Silverlight's DependencyProperty, there is no UnsetValue field.
    /// </summary>
    public class DependencyProperty
    {
        internal readonly string Name;
        internal readonly Type PropertyType, OwnerType;
        internal readonly PropertyMetadata Metadata;
        internal readonly object DefaultValue;

        DependencyProperty(string name, Type propertyType, Type ownerType, PropertyMetadata metadata)
        {
            Name = name;
            PropertyType = propertyType;
            OwnerType = ownerType;
            Metadata = metadata;
            DefaultValue = metadata != null && metadata.DefaultValue != null ? metadata.DefaultValue
                : propertyType.IsValueType ? Activator.CreateInstance(propertyType) : null;
        }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty(name, propertyType, ownerType, typeMetadata);
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return new DependencyProperty(name, propertyType, ownerType, defaultMetadata);
        }

        internal static DependencyProperty Register<TOwner, T>(string name, T defaultValue = default(T), PropertyChangedCallback changed = null)
        {
            return new DependencyProperty(name, typeof(T), typeof(TOwner), new PropertyMetadata(defaultValue, changed));
        }

        public override string ToString()
        {
            return OwnerType.Name + "." + Name;
        }
    }

    public class DependencyObject
    {
        readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();
        internal Dictionary<DependencyProperty, BindingExpression> Bindings;
        // The XAML namescope this object was loaded into (or, for a loaded component, the one it owns).
        internal NameScope Scope;
        // The element whose ResourceDictionary holds this object.
        internal DependencyObject ResourceOwner;

        /// <summary>
        /// Gives the local value, else GetDefaultValue; no style or animation value takes part, and
        /// there is no ReadLocalValue as in Silverlight.
        /// </summary>
        public object GetValue(DependencyProperty dp)
        {
            object value;
            return values.TryGetValue(dp, out value) ? value : GetDefaultValue(dp);
        }

        internal virtual object GetDefaultValue(DependencyProperty dp)
        {
            return dp.DefaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            DropBinding(dp);
            SetValueCore(dp, value);
        }

        public void ClearValue(DependencyProperty dp)
        {
            DropBinding(dp);
            object old = GetValue(dp);
            values.Remove(dp);
            Changed(dp, old, GetValue(dp));
        }

        internal void SetValueCore(DependencyProperty dp, object value)
        {
            if (value == null ? dp.PropertyType.IsValueType && Nullable.GetUnderlyingType(dp.PropertyType) == null : !dp.PropertyType.IsInstanceOfType(value))
                throw new ArgumentException("A " + (value == null ? "null" : value.GetType().Name) + " is not a value of " + dp + ", a " + dp.PropertyType.Name + ".");
            object old = GetValue(dp);
            values[dp] = value;
            Changed(dp, old, value);
        }

        void Changed(DependencyProperty dp, object old, object value)
        {
            if (!Equals(old, value) && dp.Metadata != null && dp.Metadata.Changed != null)
                dp.Metadata.Changed(this, new DependencyPropertyChangedEventArgs(dp, old, value));
        }

        internal void SetBindingCore(DependencyProperty dp, Binding binding)
        {
            DropBinding(dp);
            var expression = new BindingExpression((FrameworkElement)this, dp, binding);
            (Bindings ?? (Bindings = new Dictionary<DependencyProperty, BindingExpression>()))[dp] = expression;
            expression.Update();
        }

        void DropBinding(DependencyProperty dp)
        {
            BindingExpression expression;
            if (Bindings != null && Bindings.TryGetValue(dp, out expression))
            {
                Bindings.Remove(dp);
                expression.Detach();
            }
        }
    }
}
