/*
 * Defines a map item template whose SetTexture does nothing and whose CreateGameObject yields no
 * object unless a subclass overrides it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Resources;
using DraleTra.LightHouse.GameEngine.GameObjects;

namespace DraleTra.LightHouse.GameEngine.Maps
{
    public class TestItem : FrameworkTemplate
    {

        public TestItem()
        {
        }

        public void SetTexture(Mapper mapper)
        {

        }

        /// <summary>
        /// Callers of this base version get null back and must handle it.
        /// </summary>
        public virtual GameObject CreateGameObject(Mapper mapper)
        {
            return null;
        }

        public override string ToString()
        {
            // A fixed string is returned whatever the item holds.
            return "werewr";
        }
    }
}
