using System;

namespace DraleTra.LightHouse.GameEngine.GameObjects
{
    /// <summary>
    /// A simple game object with little or no data
    /// </summary>
    public abstract class BaseObject
    {
        /// <summary>
        /// Runs before each physics step with the time elapsed since the previous step.
        /// </summary>
        public abstract void PreSimUpdate(TimeSpan elapsed);
    }
}
