/*
 * Fires projectiles by applying a one-off force to each new projectile on an update where the base
 * projector reports ShouldFire. The magnitude is stored as a vector along negative Y in the
 * mount's frame. It is turned by each projectile's rotation before being applied.
 */
using System;
using FarseerGames.FarseerPhysics.Mathematics;

namespace DraleTra.LightHouse.GameEngine.GameObjects.Projectors
{
    public class ForceProjector : Projector
    {
        private Vector2 force;

        /// <summary>
        /// Defaults the minimum firing interval to 100 ms.
        /// </summary>
        public ForceProjector(ProjectileCreator creator, float force)
            : this(creator, force, new TimeSpan(0, 0, 0, 0, 100)) { }

        public ForceProjector(ProjectileCreator creator, float force, TimeSpan minFiringInterval)
            : this(creator, force, minFiringInterval, null) { }

        public ForceProjector(ProjectileCreator creator, float force, TimeSpan minFiringInterval, Projector masterProjector)
            : base(creator, minFiringInterval, masterProjector)
        {
            // A positive force points along -Y: force 50 is stored as (0,-50), and Force negates Y
            // back to 50.
            this.force = new Vector2(0, force * -1);
        }

        public ForceProjector(ProjectileCreator creator, float force, ProjectileBufferCollection projectileDelays, Projector masterProjector)
            : base(creator, projectileDelays, masterProjector)
        {
            this.force = new Vector2(0, force * -1);
        }

        public float Force
        {
            get
            {
                return (-1 * force.Y);
            }
        }

        public override void PreSimUpdate(TimeSpan elapsed)
        {
            base.PreSimUpdate(elapsed);
            if (State == ProjectorState.ShouldFire)
            {
                // The force is given in the mount's frame, so it is applied once FireProjectile
                // has let the mount turn the projectile, and before the projectile enters play.
                GameObject newProj = CreateProjectile();
                FireProjectile(newProj);
                Vector2 worldForce = force;
                // Turns the stored vector into world space; a projectile with rotation 0 receives
                // (0,-50) unchanged for force 50.
                Calculator.RotateVector(ref worldForce, newProj.ObjectBody.Rotation);
                newProj.ObjectBody.ApplyForce(worldForce);
            }
        }

        public override Projector Clone()
        {
            // Clone hands the positive Force back to the constructor, which negates it again, and
            // copies PreDelay, which no constructor takes.
            return new ForceProjector(Creator, Force, ProjectileBuffers.Clone(), MasterProjector) { PreDelay = PreDelay };
        }
    }
}
