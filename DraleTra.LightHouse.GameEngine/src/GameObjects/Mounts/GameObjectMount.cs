/*
 * Attaches one game object to a mount point on a host object through physics joints. The
 * constructor defers mounting until the host raises Added or the manager starts its next
 * object-list update. MountObject then places the mounted body, adds it to the game manager and
 * joins the two bodies with an optional angle limit plus a revolute or pin joint. Removing the
 * host also removes the mounted object, and removing either ends the mount by unhooking its
 * handlers.
 */
using System;
using System.Linq;
using FarseerGames.FarseerPhysics.Mathematics;
using FarseerGames.FarseerPhysics.Factories;

namespace DraleTra.LightHouse.GameEngine.GameObjects.Mounts
{
    /// <summary>
    /// Mounts a secondary game object to another game object
    /// </summary>
    public class GameObjectMount : Mount, IDisposable
    {
        public enum JointType { Fixed, Rotating };

        public GameObject MountedObject { get; private set; }

        /// <summary>
        /// Angle limits relative to the host body's rotation. They are read only when mounting
        /// runs, so they may be set after construction, as Clone does with an initializer.
        /// </summary>
        public float MinAngle;
        public float MaxAngle;

        private JointType jointType;
        /// <summary>
        /// Point on the mounted object, in its own frame, that is joined to Location; zero joins
        /// the two at the mounted body's position.
        /// </summary>
        private Vector2 offset;

        public GameObjectMount(Vector2 location, float orientation, GameObject mountedTo, GameObject mountedObject, JointType jointType)
            : this(location, orientation, mountedTo, mountedObject, jointType, Vector2.Zero) { }

        public GameObjectMount(Vector2 location, float orientation, GameObject mountedTo, GameObject mountedObject, JointType jointType, Vector2 offset)
            : base(location, orientation, mountedTo)
        {
            this.jointType = jointType;
            this.offset = offset;
            MountedObject = mountedObject;

            // Mounting waits for the next object list update, or until the host raises Added if
            // it is not yet in the game manager, so angle limits set after construction apply.
            if (GameManager.Current.Objects.Contains(MountedTo))
            {
                GameManager.Current.BeforeObjectListUpdate += new EventHandler(MountedTo_Added);
            }
            else
            {
                MountedTo.Added += new EventHandler(MountedTo_Added);
            }

            MountedTo.Removed += new EventHandler(MountedTo_Removed);
            MountedObject.Removed += new EventHandler(MountedObject_Removed);
        }

        void MountedTo_Added(object sender, EventArgs e)
        {
            // Both events are unhooked whichever one fired, since removing a handler that was
            // never added does nothing, so mounting runs once.
            MountedTo.Added -= new EventHandler(MountedTo_Added);
            GameManager.Current.BeforeObjectListUpdate -= new EventHandler(MountedTo_Added);
            MountObject();
        }

        private void MountObject()
        {

            GameManager mgr = GameManager.Current;

            // Create boundries
            float avg = (MinAngle + MaxAngle) / 2;

            // The mounted body starts at the midpoint of its limits, placed so its offset point,
            // turned by that angle, lands on Location in the host's frame. For example, limits
            // -0.5 and 0.5 give avg 0, so offset (0,10) and Location (5,0) on an unrotated host
            // put the body at host position plus (5,-10).
            Vector2 rotOffset = offset;
            Calculator.RotateVector(ref rotOffset, avg);
            Vector2 nlocation = Location - rotOffset;
            Calculator.RotateVector(ref nlocation, MountedTo.ObjectBody.Rotation);

            //Set up positions
            MountedObject.ObjectBody.Position = MountedTo.ObjectBody.Position + nlocation;
            MountedObject.ObjectBody.Rotation = MountedTo.ObjectBody.Rotation + avg;

            //Add to game manager
            MountedObject.AddToGameManager(mgr);

            //Create joints
            switch (jointType)
            {
                case JointType.Fixed:
                    // A fixed mount passes MinAngle as both bounds, so the relative angle is held
                    // at MinAngle.
                    JointFactory.Instance.CreateAngleLimitJoint(mgr.Simulator,
                        MountedTo.ObjectBody, MountedObject.ObjectBody, MinAngle, MinAngle);
                    break;
                // A rotating mount whose limits are both zero gets no angle limit and turns freely
                // about its joint.
                case JointType.Rotating:
                    //Check to make sure we need to create a rotational limit
                    if (MinAngle != 0 || MaxAngle != 0)
                    {
                        JointFactory.Instance.CreateAngleLimitJoint(mgr.Simulator,
                            MountedTo.ObjectBody, MountedObject.ObjectBody, MinAngle, MaxAngle);
                    }

                    break;
            }

            // With no offset a revolute joint sits at the mounted body's position; otherwise a pin
            // joint ties the host's Location anchor to the mounted body's offset anchor.
            if (offset == Vector2.Zero)
            {
                JointFactory.Instance.CreateRevoluteJoint(mgr.Simulator, MountedTo.ObjectBody, MountedObject.ObjectBody, MountedObject.ObjectBody.Position);
            }
            else
            {
                //Pin joint to correctly place joints.
                JointFactory.Instance.CreatePinJoint(mgr.Simulator, MountedTo.ObjectBody, Location, MountedObject.ObjectBody, offset);
            }
        }

        public override void PreSimUpdate(TimeSpan elapsed)
        {
        }

        public override Mount Clone(GameObject mountedTo)
        {
            // The offset and angle limits are passed on, so the clone mounts as this one does.
            return new GameObjectMount(Location, Orientation, mountedTo, MountedObject.Clone(), jointType, offset) { MinAngle = MinAngle, MaxAngle = MaxAngle };
        }

        private void MountedObject_Removed(object sender, EventArgs e)
        {
            Dispose();
        }

        private void MountedTo_Removed(object sender, EventArgs e)
        {
            // Host removal also takes the mounted object out of the game manager before the mount
            // is disposed.
            GameManager.Current.RemoveObject(MountedObject);
            Dispose();
        }

        public override void Dispose()
        {
            // Unhooks both Removed handlers so later removals no longer reach this mount.
            MountedObject.Removed -= new EventHandler(MountedObject_Removed);
            MountedTo.Removed -= new EventHandler(MountedTo_Removed);
            MountedObject = null;
            base.Dispose();
        }
    }
}
