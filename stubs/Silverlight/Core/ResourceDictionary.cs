// Stand-in for Silverlight's System.Windows.ResourceDictionary (headless).
using System.Collections.Generic;

namespace System.Windows
{
    /// <summary>
    /// Silverlight's ResourceDictionary also has MergedDictionaries and Source; this one holds only
    /// its own entries.
    /// </summary>
    public class ResourceDictionary : DependencyObject
    {
        readonly Dictionary<object, object> items = new Dictionary<object, object>();
        internal DependencyObject Owner;

        public object this[object key]
        {
            get
            {
                object value;
                return items.TryGetValue(key, out value) ? value : null;
            }
            set
            {
                Remove(key);
                Add(key, value);
            }
        }

        public void Add(object key, object value)
        {
            items.Add(key, value);
            var d = value as DependencyObject;
            if (d != null)
                d.ResourceOwner = Owner;
        }

        public bool Contains(object key)
        {
            return items.ContainsKey(key);
        }

        public void Remove(object key)
        {
            items.Remove(key);
        }
    }
}
