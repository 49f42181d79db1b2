// Stand-in for Farseer Physics 2.x's joints: RevoluteJoint, PinJoint and AngleLimitJoint.
using System;
using FarseerGames.FarseerPhysics.Mathematics;

namespace FarseerGames.FarseerPhysics.Dynamics
{
    /// <summary>
    /// Each step a joint takes out the relative velocity that breaks it (position false), then,
    /// after the bodies have moved, the error itself (position true).
    /// </summary>
    public abstract class Joint
    {
        internal Body Body1;
        internal Body Body2;

        internal abstract void Solve(bool position);

        protected void Apply(Vector2 impulse, Vector2 offset1, Vector2 offset2, bool position)
        {
            if (position)
            {
                Body1.Shift(impulse * -1, offset1);
                Body2.Shift(impulse, offset2);
            }
            else
            {
                Body1.ApplyImpulse(impulse * -1, offset1);
                Body2.ApplyImpulse(impulse, offset2);
            }
        }
    }

    /// <summary>
    /// Holds one point of each body together; the bodies may turn about it.
    /// </summary>
    public class RevoluteJoint : Joint
    {
        private Vector2 anchor1;
        private Vector2 anchor2;

        internal RevoluteJoint(Body body1, Body body2, Vector2 worldAnchor)
        {
            Body1 = body1;
            Body2 = body2;
            anchor1 = body1.ToLocal(worldAnchor);
            anchor2 = body2.ToLocal(worldAnchor);
        }

        internal override void Solve(bool position)
        {
            Vector2 r1 = Body1.ToWorld(anchor1) - Body1.Position, r2 = Body2.ToWorld(anchor2) - Body2.Position;
            Vector2 error = position ? Body2.Position + r2 - Body1.Position - r1 : Body2.VelocityAt(r2) - Body1.VelocityAt(r1);
            float m = Body1.InverseMass + Body2.InverseMass, i1 = Body1.InverseInertia, i2 = Body2.InverseInertia;
            float k11 = m + i1 * r1.Y * r1.Y + i2 * r2.Y * r2.Y, k22 = m + i1 * r1.X * r1.X + i2 * r2.X * r2.X;
            float k12 = -i1 * r1.X * r1.Y - i2 * r2.X * r2.Y, det = k11 * k22 - k12 * k12;
            if (det != 0)
                Apply(new Vector2(k12 * error.Y - k22 * error.X, k12 * error.X - k11 * error.Y) / det, r1, r2, position);
        }
    }

    /// <summary>
    /// Keeps a point on each body at the distance they had when the joint was made.
    /// </summary>
    public class PinJoint : Joint
    {
        private Vector2 anchor1;
        private Vector2 anchor2;
        private float distance;

        internal PinJoint(Body body1, Vector2 anchor1, Body body2, Vector2 anchor2)
        {
            Body1 = body1;
            Body2 = body2;
            this.anchor1 = anchor1;
            this.anchor2 = anchor2;
            distance = (body2.ToWorld(anchor2) - body1.ToWorld(anchor1)).Length();
        }

        internal override void Solve(bool position)
        {
            Vector2 r1 = Body1.ToWorld(anchor1) - Body1.Position, r2 = Body2.ToWorld(anchor2) - Body2.Position;
            Vector2 d = Body2.Position + r2 - Body1.Position - r1;
            float length = d.Length();
            if (length == 0)
                return;
            Vector2 n = d / length;
            float c1 = Vector2.Cross(r1, n), c2 = Vector2.Cross(r2, n);
            float k = Body1.InverseMass + Body2.InverseMass + Body1.InverseInertia * c1 * c1 + Body2.InverseInertia * c2 * c2;
            float error = position ? length - distance : Vector2.Dot(Body2.VelocityAt(r2) - Body1.VelocityAt(r1), n);
            if (k != 0)
                Apply(n * (-error / k), r1, r2, position);
        }
    }

    /// <summary>
    /// Keeps Body2's rotation minus Body1's between the two limits (equal limits weld the angle).
    /// </summary>
    public class AngleLimitJoint : Joint
    {
        private float lowerLimit;
        private float upperLimit;

        internal AngleLimitJoint(Body body1, Body body2, float lowerLimit, float upperLimit)
        {
            Body1 = body1;
            Body2 = body2;
            this.lowerLimit = lowerLimit;
            this.upperLimit = upperLimit;
        }

        internal override void Solve(bool position)
        {
            float i1 = Body1.InverseInertia, i2 = Body2.InverseInertia, k = i1 + i2;
            if (k == 0)
                return;
            // Whole turns are taken off, so the angle is measured nearest to the middle of the limits.
            float middle = (lowerLimit + upperLimit) / 2, angle = Body2.TotalRotation - Body1.TotalRotation - middle;
            angle = angle - MathHelper.TwoPi * (float)Math.Round(angle / MathHelper.TwoPi) + middle;
            if (position)
            {
                float error = angle < lowerLimit ? angle - lowerLimit : angle > upperLimit ? angle - upperLimit : 0;
                Body1.Rotation += error * i1 / k;
                Body2.Rotation -= error * i2 / k;
            }
            else
            {
                float spin = Body2.AngularVelocity - Body1.AngularVelocity;
                if ((angle <= lowerLimit && spin < 0) || (angle >= upperLimit && spin > 0))
                {
                    Body1.AngularVelocity += spin * i1 / k;
                    Body2.AngularVelocity -= spin * i2 / k;
                }
            }
        }
    }
}
