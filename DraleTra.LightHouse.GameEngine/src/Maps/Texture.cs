using System.Windows;

namespace DraleTra.LightHouse.GameEngine.Maps
{
    /// <summary>
    /// class to abstract out texture on a GameObject
    /// </summary>
    public abstract class Texture : DependencyObject
    {
        /// <summary>
        /// Applies this texture's look to the given element.
        /// </summary>
        public abstract void ApplyTexture(FrameworkElement element);
    }
}
