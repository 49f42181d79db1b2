/*
 * Tracks how long an object may live: either infinitely, or as a countdown from a starting
 * TimeSpan that Update reduces each frame. Update returns whether life remains. Clone yields a new
 * span at full starting life.
 */
using System;

namespace DraleTra.LightHouse.GameEngine.GameObjects
{
    public class LifeSpan
    {
        #region constructors
        public LifeSpan()
        {
            this.InfiteLife = true;
            // Infinite spans skip the decrement in Update, so nothing is ever subtracted from
            // MaxValue.
            this.RemainingLife = this.StartingLife = TimeSpan.MaxValue;
        }

        public LifeSpan(TimeSpan ts)
        {
            this.InfiteLife = false;
            this.RemainingLife = this.StartingLife = ts;
        }

        public LifeSpan(double ms)
        {
            this.InfiteLife = false;
            this.RemainingLife = this.StartingLife = TimeSpan.FromMilliseconds(ms);
        }

        public static LifeSpan CreateInfite()
        {
            return new LifeSpan();
        }
        #endregion

        public bool InfiteLife { get; private set; }
        public TimeSpan StartingLife { get; private set; }
        public TimeSpan RemainingLife { get; private set; }

        public bool GetHasLife()
        {
            if (InfiteLife)
                return true;
            // The comparison is strict: a 100 ms span updated by exactly 100 ms reports no life
            // left.
            return RemainingLife > TimeSpan.Zero;
        }

        public bool Update(TimeSpan elapsed)
        {
            if (!InfiteLife)
            {
                RemainingLife -= elapsed;
            }
            return GetHasLife();
        }

        public LifeSpan Clone()
        {
            if (InfiteLife)
                return new LifeSpan();
            // Built from StartingLife rather than RemainingLife, so the copy starts full.
            return new LifeSpan(this.StartingLife);
        }
    }
}
