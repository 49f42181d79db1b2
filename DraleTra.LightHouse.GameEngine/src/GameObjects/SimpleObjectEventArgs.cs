/*
 * Event data that carries the SimpleObject involved in the event.
 */
using System;

namespace DraleTra.LightHouse.GameEngine.GameObjects
{
    public class SimpleObjectEventArgs : EventArgs
    {
        public SimpleObjectEventArgs(SimpleObject sobj)
        {
            this.SimpleObj = sobj;
        }

        public SimpleObject SimpleObj { get; private set; }
    }
}
