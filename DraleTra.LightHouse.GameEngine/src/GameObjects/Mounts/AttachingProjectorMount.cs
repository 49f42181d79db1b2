/*
 * Fires projectiles that stay fixed to the mounting object. Once a fired projectile is added to
 * the game, it takes the mount body's rotation and is pinned by a revolute joint at the mount
 * location plus an angle limit joint.
 */
using System;
using FarseerGames.FarseerPhysics.Mathematics;
using DraleTra.LightHouse.GameEngine.GameObjects.Projectors;
using FarseerGames.FarseerPhysics.Factories;

namespace DraleTra.LightHouse.GameEngine.GameObjects.Mounts
{
    public class AttachingProjectorMount : ProjectorMount
    {
        public AttachingProjectorMount(Vector2 location, Vector2 launchOffset, float orientation, GameObject mountedTo, Projector projector)
            : base(location, launchOffset, orientation, mountedTo, projector)
        {
            projector.ProjectileFired += projector_ProjectileFired;
        }

        void projector_ProjectileFired(object sender, GameObjectEventArgs e)
        {
            // Joints wait for Added, and this handler runs after the base mount's handler, which
            // was subscribed first and has already positioned the projectile.
            e.GameObj.Added += GameObj_Added;
        }

        void GameObj_Added(object sender, EventArgs e)
        {
            SimpleObject gobj = (SimpleObject)sender;
            gobj.ObjectBody.Rotation = this.MountedTo.ObjectBody.TotalRotation;

            //this acts as a true attachment
            JointFactory.Instance.CreateRevoluteJoint(GameManager.Current.Simulator, this.MountedTo.ObjectBody, gobj.ObjectBody,
                this.MountedTo.ObjectBody.Position + GetMountedLocationOnBody());

            // With both limits at zero, the projectile cannot turn relative to the mounted body.
            JointFactory.Instance.CreateAngleLimitJoint(GameManager.Current.Simulator, this.MountedTo.ObjectBody, gobj.ObjectBody,
                0, 0);
        }
    }
}
