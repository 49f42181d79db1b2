// Stand-in for Farseer Physics 2.x's Body (a rigid body; Position is its centre of mass).
using System;
using FarseerGames.FarseerPhysics.Mathematics;

namespace FarseerGames.FarseerPhysics.Dynamics
{
    public class Body : IDisposable
    {
        private float rotation;
        private int revolutions;
        internal Vector2 Force;
        internal float Torque;
        internal bool IsDisposed;

        internal Body()
        {
            Mass = 1;
            MomentOfInertia = 1;
            LinearDragCoefficient = .001f;
            RotationalDragCoefficient = .001f;
        }

        public float Mass { get; set; }
        public float MomentOfInertia { get; set; }
        public Vector2 Position { get; set; }
        public Vector2 LinearVelocity { get; set; }
        public float AngularVelocity { get; set; }

        /// <summary>
        /// Drag force is -LinearDragCoefficient * LinearVelocity; drag torque likewise.
        /// </summary>
        public float LinearDragCoefficient { get; set; }
        public float RotationalDragCoefficient { get; set; }
        public bool IgnoreGravity { get; set; }
        public bool IsStatic { get; set; }

        /// <summary>
        /// Kept in [0, 2π); whole turns are counted into TotalRotation.
        /// </summary>
        public float Rotation
        {
            get { return rotation; }
            set
            {
                int turns = (int)Math.Floor(value / MathHelper.TwoPi);
                rotation = value - turns * MathHelper.TwoPi;
                revolutions += turns;
            }
        }

        public float TotalRotation { get { return rotation + revolutions * MathHelper.TwoPi; } }

        internal float InverseMass { get { return IsStatic || Mass <= 0 ? 0 : 1 / Mass; } }
        internal float InverseInertia { get { return IsStatic || MomentOfInertia <= 0 ? 0 : 1 / MomentOfInertia; } }

        public void ApplyForce(Vector2 force)
        {
            Force += force;
        }

        /// <summary>
        /// The force is in world axes; the point is on the body and turns with it.
        /// </summary>
        public void ApplyForceAtLocalPoint(Vector2 force, Vector2 point)
        {
            ApplyForceAtWorldPoint(force, ToWorld(point));
        }

        public void ApplyForceAtWorldPoint(Vector2 force, Vector2 point)
        {
            Force += force;
            Torque += Vector2.Cross(point - Position, force);
        }

        public void Dispose()
        {
            IsDisposed = true;
        }

        internal Vector2 ToWorld(Vector2 local)
        {
            Calculator.RotateVector(ref local, rotation);
            return Position + local;
        }

        internal Vector2 ToLocal(Vector2 world)
        {
            Vector2 local = world - Position;
            Calculator.RotateVector(ref local, -rotation);
            return local;
        }

        internal Vector2 VelocityAt(Vector2 offset)
        {
            return LinearVelocity + new Vector2(-AngularVelocity * offset.Y, AngularVelocity * offset.X);
        }

        internal void ApplyImpulse(Vector2 impulse, Vector2 offset)
        {
            LinearVelocity += impulse * InverseMass;
            AngularVelocity += InverseInertia * Vector2.Cross(offset, impulse);
        }

        /// <summary>
        /// Moves the body as an impulse would move its velocity, for position corrections.
        /// </summary>
        internal void Shift(Vector2 impulse, Vector2 offset)
        {
            Position += impulse * InverseMass;
            Rotation += InverseInertia * Vector2.Cross(offset, impulse);
        }

        /// <summary>
        /// Forces, gravity (unless ignored) and drag; drag is taken implicitly so a large
        /// coefficient slows the body without reversing it.
        /// </summary>
        internal void IntegrateVelocity(float dt, Vector2 gravity)
        {
            if (IsStatic)
                return;
            Vector2 force = IgnoreGravity ? Force : Force + gravity * Mass;
            LinearVelocity = (LinearVelocity + force * (InverseMass * dt)) / (1 + LinearDragCoefficient * InverseMass * dt);
            AngularVelocity = (AngularVelocity + Torque * (InverseInertia * dt)) / (1 + RotationalDragCoefficient * InverseInertia * dt);
        }

        internal void IntegratePosition(float dt)
        {
            if (IsStatic)
                return;
            Position += LinearVelocity * dt;
            Rotation += AngularVelocity * dt;
        }
    }
}
