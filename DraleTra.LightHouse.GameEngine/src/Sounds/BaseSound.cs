/*
 * Abstract sound contract for playing, stopping and rescaling volume, with a helper that detaches
 * a MediaElement from its parent.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using DraleTra.LightHouse.GameEngine.Util;
using DraleTra.LightHouse.GameEngine.Media;

namespace DraleTra.LightHouse.GameEngine.Sounds
{
    public abstract class BaseSound
    {
        public abstract MediaElement PlaySound(double volume, double balance);
        public abstract void StopSound();
        /// <summary>
        /// Because it is internal and abstract, it can only be overridden inside this assembly.
        /// </summary>
        abstract internal void VolumeChange(double amountOfChange);

        protected void RemoveFromParent(MediaElement elem)
        {
            // Elements with no parent, or with a parent that is neither a Canvas nor an IList, are
            // left where they are.
            if (elem.Parent != null)
            {
                object parent = elem.Parent;
                if (parent is Canvas)
                {
                    ((Canvas)parent).Children.Remove(elem);
                }
                else if (parent is IList)
                {
                    ((IList)parent).Remove(elem);
                }
            }
        }
    }
}
