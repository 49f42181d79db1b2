// Stand-in for Farseer Physics 2.x's Scaling (how PhysicsSimulator.Update divides time into steps).
using System;

namespace FarseerGames.FarseerPhysics.Dynamics
{
    /// <summary>
    /// When enabled with a positive UpdateInterval, Update runs as many steps of UpdateInterval as the time given holds, carrying
    /// the remainder to the next call. If the steps take longer to compute than the time they
    /// simulate, the step grows by a quarter interval per call, up to MaximumUpdateInterval, and
    /// shrinks back by an eighth when they are quick again.
    /// </summary>
    public class Scaling
    {
        private float elapsed;
        private float penalty;

        internal Scaling()
        {
            UpdateInterval = .01f;
            MaximumUpdateInterval = .02f;
        }

        public bool Enabled { get; set; }
        public float UpdateInterval { get; set; }
        public float MaximumUpdateInterval { get; set; }

        internal int GetSteps(float dt, out float interval)
        {
            interval = UpdateInterval + penalty;
            if (interval <= 0)
            {
                interval = dt;
                return 1;
            }
            elapsed += dt;
            int steps = (int)(elapsed / interval);
            elapsed -= steps * interval;
            return steps;
        }

        internal void Adjust(double secondsSpent, float secondsSimulated)
        {
            penalty = secondsSpent > secondsSimulated ? penalty + UpdateInterval / 4 : penalty - UpdateInterval / 8;
            penalty = Math.Max(0, Math.Min(penalty, MaximumUpdateInterval - UpdateInterval));
        }
    }
}
