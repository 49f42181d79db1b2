/*
 * Game loop timing built on a Storyboard. An empty Storyboard with the given duration runs, and
 * each Completed event raises Update with the wall-clock time since the previous tick, then begins
 * the Storyboard again. Stop only sets a flag, which ends the cycle at the next completion.
 * UpdateEventArgs carries an elapsed time in seconds.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace DraleTra.LightHouse.GameEngine
{
    public class UpdateEventArgs : EventArgs
    {
        public double ElapsedSeconds { get; private set; }
        public UpdateEventArgs(double elapsedSeconds)
        {
            ElapsedSeconds = elapsedSeconds;
        }
    }

    public class StoryboardGameLoop : IDisposable
    {
        public delegate void UpdateHandler(TimeSpan elapsed);
        public event UpdateHandler Update;
        bool stopped = true;
        public const string LOOP_STORYBOARD_KEY = "gameloop";

        protected DateTime lastTick;
        Storyboard gameLoop = new Storyboard();

        public StoryboardGameLoop(FrameworkElement parent) : this(parent, 0) { }

        FrameworkElement parentElemenet;
        public StoryboardGameLoop(FrameworkElement parent, double milliseconds)
        {
            parentElemenet = parent;
            gameLoop.Duration = TimeSpan.FromMilliseconds(milliseconds);
            gameLoop.SetValue(FrameworkElement.NameProperty, LOOP_STORYBOARD_KEY);
            // The storyboard is stored in the parent's Resources under a fixed key, so one parent
            // can host only one loop; a second Add with the same key throws.
            parentElemenet.Resources.Add(LOOP_STORYBOARD_KEY, gameLoop);
            gameLoop.Completed += new EventHandler(gameLoop_Completed);
        }

        public void Start()
        {
            stopped = false;
            gameLoop.Begin();
            lastTick = DateTime.Now;
        }

        public void Stop()
        {
            // The running Storyboard isn't stopped; its next Completed event sees the flag and
            // doesn't restart it.
            stopped = true;
        }

        /// <summary>
        /// Public, so a frame can also be forced by hand; doing so advances lastTick just like a
        /// timed frame.
        /// </summary>
        public void Tick()
        {
            DateTime now = DateTime.Now;
            TimeSpan elapsed = now - lastTick;
            lastTick = now;
            if (Update != null)
            {
                Update(elapsed);
            }
        }

        void gameLoop_Completed(object sender, EventArgs e)
        {
            if (stopped)
            {
                return;
            }
            Tick();

            gameLoop.Begin();
        }

        public void Dispose()
        {
            gameLoop.Stop();
            // A new delegate for the same method on the same object removes the handler added in
            // the constructor.
            gameLoop.Completed -= new EventHandler(gameLoop_Completed);
            parentElemenet.Resources.Remove(LOOP_STORYBOARD_KEY);
        }
    }
}
