/*
 * Runs a callback once after a delay. Create adds an instance to GameManager's TimedActions. Each
 * Update subtracts elapsed time, and once the remainder reaches zero it invokes OnElapsed, clears
 * both callbacks and returns true.
 */
using System;

namespace DraleTra.LightHouse.GameEngine
{
    public class TimedAction : IDisposable
    {
        internal Action OnElapsed;
        internal Action OnStoppedNotExecuted;
        private double remainingTime;

        public static void Create(double time, Action onElapsed)
        {
            Create(time, onElapsed, null);
        }

        public static void Create(double time, Action onElapsed, Action onStoppedNotExecuted)
        {
            GameManager.Current.TimedActions.Add(new TimedAction(time, onElapsed, onStoppedNotExecuted));
        }

        private TimedAction(double time, Action onElapsed, Action onStoppedNotExecuted)
        {
            this.remainingTime = time;
            this.OnElapsed = onElapsed;
            this.OnStoppedNotExecuted = onStoppedNotExecuted;
        }

        /// <summary>
        /// Elapsed uses the same unit as Create's time: with a time of 500, two calls with 300 fire
        /// on the second. It is passed by ref but not changed here.
        /// </summary>
        internal bool Update(ref double elapsed)
        {
            this.remainingTime -= elapsed;
         
            if (this.remainingTime <= 0)
            {
                this.OnElapsed();
                Dispose();
                return true;
            }
            return false;
        }

        public void Dispose()
        {
            // Nulling both callbacks releases whatever they capture; OnStoppedNotExecuted is only
            // stored in this class, never invoked.
            this.OnElapsed = null;
            this.OnStoppedNotExecuted = null;
        }
    }
}
