using DraleTra.LightHouse.GameEngine.GameObjects.Engines;

namespace DraleTra.LightHouse.GameEngine.GameObjects.Binding
{
    /// <summary>
    /// Contains methods for creating various Binding objects related to engines
    /// </summary>
    public static class EngineBindingFactory
    {
        /// <summary>
        /// Pushes the engine's AccelPressure into the binder only when it changed, so no change
        /// notification is raised on an unchanged value.
        /// </summary>
        public static void AccelPressureUpdater(Binder binder)
        {
            var currentVal = ((Engine)binder.BoundObject).AccelPressure;
            // The binder value must already hold a float, or this unboxing cast throws.
            var lastVal = (float) binder.Value;
            if (currentVal != lastVal)
            {
                binder.Value = currentVal;
            }
        }
    }
}
