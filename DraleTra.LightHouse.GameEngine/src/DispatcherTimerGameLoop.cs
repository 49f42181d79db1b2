/*
 * Game loop that drives frames from a DispatcherTimer on the UI thread and raises Update with the
 * wall-clock time since the previous tick.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace DraleTra.LightHouse.GameEngine
{
    public class DispatcherTimerGameLoop
    {
        public delegate void UpdateHandler(TimeSpan elapsed);
        public event UpdateHandler Update;

        DispatcherTimer t;
        protected DateTime lastTick;
        public DispatcherTimerGameLoop() : this(0) {}

        public DispatcherTimerGameLoop(double milliseconds)
        {
            this.t = new DispatcherTimer();
            this.t.Interval = TimeSpan.FromMilliseconds(milliseconds);
            this.t.Tick += new EventHandler(Tick);
        }

        public void Start()
        {
            t.Start();
            // Set after the timer starts, so the first tick measures from Start. Restarting after
            // Stop resets it, so the paused time is not counted.
            lastTick = DateTime.Now;
        }

        public void Stop()
        {
            t.Stop();
        }

        void Tick(object sender, EventArgs e)
        {
            DateTime now = DateTime.Now;
            // The measured gap is passed on, not the nominal interval, so handlers get the real
            // frame time.
            TimeSpan elapsed = now - lastTick;
            lastTick = now;
            if (Update != null)
            {
                Update(elapsed);
            }
        }
    }
}
