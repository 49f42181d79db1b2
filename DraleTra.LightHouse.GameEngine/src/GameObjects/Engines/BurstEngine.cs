/*
 * Engine that fires fixed-length bursts at full force, each followed by a cooldown, instead of
 * following throttle pressure.
 */
using System;

namespace DraleTra.LightHouse.GameEngine.GameObjects.Engines
{
    public class BurstEngine : Engine
    {
        private double burstLengthMS;
        private double recoveryLengthMS;
        private double recoveryRemaining;
        private double burstRemaining;

        /// <summary>
        /// True only when neither a burst nor the cooldown is running.
        /// </summary>
        public bool CanBurst { get { return this.burstRemaining <= 0 && this.recoveryRemaining <= 0; } }
        public double BurstRemaining { get { return this.burstRemaining; } }

        public BurstEngine(float forceMax, TimeSpan burstLength, TimeSpan recoveryLength)
            : base(forceMax)
        {
            this.burstLengthMS = burstLength.TotalMilliseconds;
            this.recoveryLengthMS = recoveryLength.TotalMilliseconds;
            recoveryRemaining = 0;
            burstRemaining = 0;
        }
        public override void PreSimUpdate(TimeSpan elapsed)
        {
            this.CurrentForce = 0;
            // Any positive pressure starts a burst; its size doesn't matter. The first frame of a
            // burst is also counted down right away.
            if (this.AccelPressure > 0 && this.CanBurst)
            {
                burstRemaining = this.burstLengthMS;
            }
            if (burstRemaining > 0)
            {
                double elapsedTime = elapsed.TotalMilliseconds;
                burstRemaining -= elapsedTime;
                if (burstRemaining > 0)
                {
                    CurrentForce = MaxForce;
                }
                else
                {
                    // Worked: a 100 ms burst on 30 ms frames has 10 ms left before the fourth
                    // frame, which ends at -20. Force is then (30-20)/30 of MaxForce, and the
                    // cooldown is shortened by the 20 ms overshoot.
                    CurrentForce = (float)((elapsedTime + burstRemaining) / elapsedTime)*MaxForce;
                    recoveryRemaining = recoveryLengthMS + burstRemaining;
                }
            }
            else if (recoveryRemaining > 0)
            {
                // The cooldown only counts down in frames with no burst running.
                recoveryRemaining -= elapsed.TotalMilliseconds;
            }
        }
    }
}
