/*
 * Tracks which keys are held by listening to key events on UI elements, so game code can poll
 * IsKeyPressed each frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace DraleTra.LightHouse.GameEngine
{
    public class KeyHandler
    {
        List<Key> pressedKeys;
        public static KeyHandler Current { get; private set; }

        static KeyHandler()
        {
            // This shared instance has no target, so it reports no key as pressed until
            // TargetElement is assigned.
            Current = new KeyHandler();
        }

        public KeyHandler()
        {
            pressedKeys = new List<Key>();
        }

        public KeyHandler(UIElement targetElement)
            : this()
        {
            this.TargetElement = targetElement;
        }

        public UIElement TargetElement
        {
            // Only subscribes. Each element assigned feeds the same key set, handlers are never
            // removed, and a null value throws.
            set
            {
                value.KeyDown += new KeyEventHandler(TargetElement_KeyDown);
                value.KeyUp += new KeyEventHandler(TargetElement_KeyUp);
                value.LostFocus += new RoutedEventHandler(TargetElement_LostFocus);
            }
        }

        void TargetElement_KeyDown(object sender, KeyEventArgs e)
        {
            // Repeated key-downs are ignored, so a single key-up releases the key.
            if (!pressedKeys.Contains(e.Key))
            {
                pressedKeys.Add(e.Key);
            }
        }

        void TargetElement_KeyUp(object sender, KeyEventArgs e)
        {
            pressedKeys.Remove(e.Key);
        }

        void TargetElement_LostFocus(object sender, EventArgs e)
        {
            // Key-ups that arrive while the element is unfocused are missed, so every key is
            // released when focus is lost.
            pressedKeys.Clear();
        }

        public bool IsKeyPressed(Key k)
        {
            return pressedKeys.Contains(k);
        }
    }

}
