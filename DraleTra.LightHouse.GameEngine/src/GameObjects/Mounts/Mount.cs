using System;
using System.Collections.Generic;
using System.Linq;
using FarseerGames.FarseerPhysics.Mathematics;

namespace DraleTra.LightHouse.GameEngine.GameObjects.Mounts
{
    /// <summary>
    /// Base for things attached to a game object at a local offset. The world rotation is the
    /// mount's orientation plus the body's rotation.
    /// </summary>
    public abstract class Mount : IDisposable
    {
        /// <param name="location">The position in reference to where the mount is to be located on the game object.</param>
        /// <param name="orientation">In radians, the rotation of the mount. This rotation affects all items that are mounted to it.</param>
        /// <param name="mountedTo">The physics object that this mounted object is being mounted to.</param>
        public Mount(Vector2 location, float orientation, GameObject mountedTo)
        {
            Location = location;
            Orientation = orientation;
            MountedTo = mountedTo;
        }

        /// <summary>
        /// Gets the location reference for the mount.
        /// </summary>
        public Vector2 Location { get; private set; }

        /// <summary>
        /// Gets or sets the orientation of the mount. This only affects items that are mounted and not the item(s) this mount is attached to.
        /// </summary>
        public float Orientation { get; set; }

        /// <summary>
        /// Gets the game object that is mounted to by the Mount.
        /// </summary>
        public GameObject MountedTo { get; private set; }

        /// <summary>
        /// Creates an exact copy of the mount.
        /// </summary>
        public abstract Mount Clone(GameObject mountedTo);

        public float GetMountedRoation() { return Orientation + MountedTo.ObjectBody.Rotation; }

        /// <summary>
        /// Rotates the offset by the combined rotation but does not add the body position. Callers
        /// add that themselves.
        /// </summary>
        protected Vector2 GetMountedLocationOnBody() { return GetMountedLocationOnBody(Vector2.Zero); }

        /// <summary>
        /// Gets the location of where an additional offset from Location would be.
        /// This location is the actual location on the body of the MountedTo game object.
        /// </summary>
        /// <returns>The position of the offset.</returns>
        protected Vector2 GetMountedLocationOnBody(Vector2 offset)
        {
            Vector2 loc = Location + offset;
            Calculator.RotateVector(ref loc, GetMountedRoation());
            return loc;
        }

        /// <summary>
        /// Performs any needed updates before the simulator updates.
        /// </summary>
        /// <param name="elapsed">Elapsed time</param>
        public abstract void PreSimUpdate(TimeSpan elapsed);

        #region IDisposable Members

        public virtual void Dispose()
        {
            // Unregisters from the owner before dropping the reference, so that disposing twice
            // does nothing.
            if (MountedTo != null && MountedTo.GenericMounts.Contains(this))
                MountedTo.GenericMounts.Remove(this);
            MountedTo = null;
        }

        #endregion
    }
}
