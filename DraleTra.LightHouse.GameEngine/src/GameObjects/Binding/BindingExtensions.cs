/*
 * Adds extension methods that detach binders from a SimpleObject and dispose them. You can pick a
 * single binder, all binders bound to an element, or those bound to one property of an element.
 * The two filtered overloads pass each match to the single-binder overload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace DraleTra.LightHouse.GameEngine.GameObjects.Binding
{
    public static class BindingExtensions
    {
        public static void RemoveBinding(this SimpleObject sobj, Binder binder)
        {
            // A binder that is not in this object's list is left alone and is not disposed.
            if (sobj.Binders.Contains(binder))
            {
                sobj.Binders.Remove(binder);
                binder.Dispose();
            }
        }

        public static void RemoveBinding(this SimpleObject sobj, FrameworkElement boundTo)
        {
            // ToList takes a snapshot of the matches, so the loop can remove from Binders while it
            // runs. Binders without BindingInfo never match.
            sobj.Binders.Where(b => b.BindingInfo != null && b.BindingInfo.BoundTo == boundTo).ToList()
                .ForEach(b => sobj.RemoveBinding(b));
        }

        public static void RemoveBinding(this SimpleObject sobj, FrameworkElement boundTo, DependencyProperty boundToProperty)
        {
            sobj.Binders.Where(b => b.BindingInfo != null && b.BindingInfo.BoundTo == boundTo &&
                b.BindingInfo.BoundToProperty == boundToProperty).ToList()
                .ForEach(b => sobj.RemoveBinding(b));
        }
    }
}
