using System.Windows;
using DraleTra.LightHouse.GameEngine.Conditions;

namespace DraleTra.LightHouse.GameEngine.GameObjects.Binding
{
    public class BindingInfo
    {
        /// <summary>
        /// BoundTo Control to bind to
        /// </summary>
        public FrameworkElement BoundTo;
        /// <summary>
        /// Property of the control to bind to
        /// </summary>
        public DependencyProperty BoundToProperty;

        /// <summary>
        /// Creates a BindingInfo object
        /// </summary>
        /// <param name="boundTo">Control to bind to</param>
        /// <param name="boundToProperty">Property of the control to bind to</param>
        public BindingInfo(FrameworkElement boundTo, DependencyProperty boundToProperty)
        {
            BoundTo = boundTo;
            BoundToProperty = boundToProperty;
        }

        /// <summary>
        /// Clears the bound value and releases the control and property
        /// </summary>
        public void Clear()
        {
            // Clear may be called only once; after that BoundTo is null and a second call throws.
            BoundTo.ClearValue(this.BoundToProperty);
            BoundToProperty = null;
            BoundTo = null;
        }
    }
}
