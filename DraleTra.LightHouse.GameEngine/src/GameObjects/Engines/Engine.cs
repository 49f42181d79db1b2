/*
 * Basic engine whose force is throttle pressure times MaxForce, computed before each simulation
 * step.
 */
using System;
using System.Linq;

namespace DraleTra.LightHouse.GameEngine.GameObjects.Engines
{
    public class Engine : BaseObject
    {
        public float CurrentForce;
        public float MaxForce;
        public float AccelPressure;
        public Engine(float maxForce)
        {
            AccelPressure = 0;
            CurrentForce = 0;
            MaxForce = maxForce;
        }

        public override void PreSimUpdate(TimeSpan elapsed)
        {
            // Clamps the force to the range 0 to MaxForce. With MaxForce 200, pressure 0.5 gives
            // 100, 1.5 gives 200 and -1 gives 0.
            this.CurrentForce = Math.Min(AccelPressure * MaxForce, MaxForce);
            this.CurrentForce = Math.Max(CurrentForce, 0);
        }

        public virtual Engine Clone()
        {
            // Copies only MaxForce; pressure and force start at zero.
            return new Engine(this.MaxForce);
        }
    }
}
