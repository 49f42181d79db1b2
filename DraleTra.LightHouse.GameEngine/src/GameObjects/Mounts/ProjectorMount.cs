/*
 * Links a projector to a mount point on a game object. Every projectile the projector fires is
 * moved to the mount's launch point, turned to the mount's rotation, and given a velocity relative
 * to the mounted body.
 */
using System;
using System.Linq;
using FarseerGames.FarseerPhysics.Mathematics;
using DraleTra.LightHouse.GameEngine.GameObjects.Projectors;
using DraleTra.LightHouse.GameEngine.Util;

namespace DraleTra.LightHouse.GameEngine.GameObjects.Mounts
{
    public class ProjectorMount : Mount
    {
        public ProjectorMount(Vector2 location, Vector2 launchOffset, float orientation, GameObject mountedTo, Projector projector)
            : base(location, orientation, mountedTo)
        {
            Projector = projector;
            projector.ProjectileFired += projector_ProjectileFired;
            LaunchOffset = launchOffset;
        }

        public Projector Projector { get; private set; }

        public Vector2 LaunchOffset { get; private set; }

        /// <summary>
        /// The projector is cloned too, so the copy subscribes to and fires from its own projector.
        /// </summary>
        public override Mount Clone(GameObject mountedTo)
        {
            Projector copyProjector = Projector.Clone();
            return new ProjectorMount(this.Location, this.LaunchOffset, this.Orientation, mountedTo, copyProjector);
        }

        public override void PreSimUpdate(TimeSpan elapsed)
        {
            this.Projector.PreSimUpdate(elapsed);
        }

        void projector_ProjectileFired(object sender, GameObjectEventArgs e)
        {
            GameObject projectile = e.GameObj;
            projectile.ObjectBody.Position = GetLaunchPoint();
            projectile.ObjectBody.Rotation = GetMountedRoation();

            Vector2 v1 = projectile.ObjectBody.LinearVelocity;
            // The projectile's preset velocity is treated as local to the launch direction and
            // rotated into place. The mounted body's velocity is then added, so projectiles
            // inherit the shooter's motion.
            Calculator.RotateVector(ref v1, projectile.ObjectBody.Rotation);
            projectile.ObjectBody.LinearVelocity = v1 + this.MountedTo.ObjectBody.LinearVelocity;
        }

        /// <summary>
        /// Gets the location about the body of a physics game item where a projectile will launch from.
        /// </summary>
        public Vector2 GetLaunchPoint()
        {
            // The offset is added to Location before rotating, so it turns with the mount; adding
            // the body position then places it in world space.
            return GetMountedLocationOnBody(LaunchOffset) + this.MountedTo.ObjectBody.Position;
        }

        #region IDisposable Members

        public override void Dispose()
        {
            this.Projector.Dispose();
            this.Projector = null;
            base.Dispose();
        }

        #endregion
    }
}
