/*
 * Limits firing to at most NumberOfProjectilesTracked shots within any MinFiringInterval. It keeps
 * the time since each of the last shots, newest first. Update ages every entry, and
 * ProjectileFired drops the oldest and inserts zero.
 */
using System;
using System.Collections.Generic;

namespace DraleTra.LightHouse.GameEngine.GameObjects.Projectors
{
    public class ProjectileBuffer
    {
        public TimeSpan MinFiringInterval;

        private List<TimeSpan> projectileTimeSinceFired;
        public List<TimeSpan> ProjectileFireTimes { get { return projectileTimeSinceFired; } }

        public ProjectileBuffer(int numberOfProjectilesTracked, TimeSpan minFiringInterval)
        {
            MinFiringInterval = minFiringInterval;
            NumberOfProjectilesTracked = numberOfProjectilesTracked;
            projectileTimeSinceFired = new List<TimeSpan>(numberOfProjectilesTracked);

            for (int i = 0; i < NumberOfProjectilesTracked; i++)
            {
                // Starting every entry at the interval lets the first shots fire at once.
                projectileTimeSinceFired.Add(this.MinFiringInterval);
            }
        }

        /// <summary>
        /// Gets the number of consecutive projectiles this buffer tracks the time intervals for.
        /// </summary>
        public int NumberOfProjectilesTracked { get; private set; }

        public bool IntervalPassed()
        {
            // Checks the oldest entry, and NumberOfProjectilesTracked must be at least 1. With 3
            // tracked and a 1 s interval, shots at 0, 0.1 and 0.2 s leave the oldest at 0.2 s, so
            // firing waits until it reaches 1 s.
            if (projectileTimeSinceFired[NumberOfProjectilesTracked - 1] >= MinFiringInterval)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Lets the buffer know that another projectile has been fired.
        /// </summary>
        public void ProjectileFired()
        {
            projectileTimeSinceFired.RemoveAt(NumberOfProjectilesTracked - 1);
            projectileTimeSinceFired.Insert(0, TimeSpan.Zero);
        }

        public void Update(TimeSpan elapsed)
        {
            for (int i = 0; i < NumberOfProjectilesTracked; i++)
            {
                projectileTimeSinceFired[i] += elapsed;
            }
        }
    }
}
