/*
 * Copies a TimerCondition's remaining time into a binder's Value, assigning only when the two
 * differ, so an unchanged time causes no write.
 */
using System.Windows;
using System.Windows.Controls;
using DraleTra.LightHouse.GameEngine.Conditions;

namespace DraleTra.LightHouse.GameEngine.GameObjects.Binding
{
    public static class TimerConditionBindingFactory
    {
        public static void BinderUpdater(Binder binder)
        {
            double curTime = ((TimerCondition)binder.BoundObject).RemainingTime;
            double s = (double)binder.Value;
            if (curTime != s)
                binder.Value = curTime;
        }
    }
}
