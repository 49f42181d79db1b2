/*
 * Groups projectile buffers so a projector can advance, notify and test them together. Firing is
 * allowed only when every buffer's interval has passed.
 */
using System;
using System.Collections.Generic;
using DraleTra.LightHouse.GameEngine.GameObjects.Projectors;

namespace DraleTra.LightHouse.GameEngine.GameObjects.Projectors
{
    public class ProjectileBufferCollection : List<ProjectileBuffer>
    {
        public void Update(TimeSpan elapsed)
        {
            foreach (ProjectileBuffer delay in this)
                delay.Update(elapsed);
        }

        public void ProjectileFired()
        {
            foreach (ProjectileBuffer delay in this)
                delay.ProjectileFired();
        }

        public bool AllIntervalsPassed()
        {
            // Returns false at the first buffer still waiting; an empty collection returns true.
            foreach (ProjectileBuffer delay in this)
                if (!delay.IntervalPassed())
                    return false;
            return true;
        }

        public ProjectileBufferCollection Clone()
        {
            ProjectileBufferCollection cloneProjectileDelays = new ProjectileBufferCollection();
            this.ForEach(delay =>
            {
                 // Each copy is built from NumberOfProjectilesTracked and MinFiringInterval only;
                 // no other state of the source buffer is passed in.
                 cloneProjectileDelays.Add(new ProjectileBuffer(delay.NumberOfProjectilesTracked, delay.MinFiringInterval));
            });
            return cloneProjectileDelays;
        }
    }
}
