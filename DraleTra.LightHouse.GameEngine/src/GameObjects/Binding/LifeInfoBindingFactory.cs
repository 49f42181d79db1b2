/*
 * Keeps a binder's value equal to a LifeInfo's health fraction, or zero when nothing is bound, and
 * writes only when the value differs.
 */
using DraleTra.LightHouse.GameEngine.GameObjects.LifeExt;

namespace DraleTra.LightHouse.GameEngine.GameObjects.Binding
{
    public static class LifeInfoBindingFactory
    {
        public static void LifeInfoPercentUpdater(Binder binder)
        {
            LifeInfo lifeInfo = (LifeInfo)binder.BoundObject;

            if (lifeInfo != null)
            {
                // For example, 25 current of 100 initial gives 0.25.
                double newvalue = lifeInfo.CurrentHealth / lifeInfo.InitialHealth;
                // Binder.Value must hold a boxed double, or this unboxing cast throws.
                double currvalue = (double)binder.Value;
                if (newvalue != currvalue)
                {
                    binder.Value = newvalue;
                }
            }
            else
            {
                double value = (double)binder.Value;
                if (value != 0)
                {
                    binder.Value = 0d;
                }
            }
        }


    }
}
