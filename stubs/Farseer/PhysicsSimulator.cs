// Stand-in for Farseer Physics 2.x's PhysicsSimulator.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Mathematics;

namespace FarseerGames.FarseerPhysics
{
    public class PhysicsSimulator
    {
        private const float AllowedPenetration = .05f;
        private readonly List<Joint> joints = new List<Joint>();
        private readonly Dictionary<(Geom, Geom), bool> verdicts = new Dictionary<(Geom, Geom), bool>();

        public PhysicsSimulator()
        {
            BodyList = new List<Body>();
            GeomList = new List<Geom>();
            Scaling = new Scaling();
        }

        public List<Body> BodyList { get; private set; }
        public List<Geom> GeomList { get; private set; }
        public Vector2 Gravity { get; set; }
        public Scaling Scaling { get; private set; }

        public void Add(Body body)
        {
            if (!BodyList.Contains(body))
                BodyList.Add(body);
        }

        public void Add(Geom geom)
        {
            if (!GeomList.Contains(geom))
                GeomList.Add(geom);
        }

        internal void Add(Joint joint)
        {
            joints.Add(joint);
        }

        public void Remove(Body body)
        {
            BodyList.Remove(body);
        }

        public void Remove(Geom geom)
        {
            GeomList.Remove(geom);
        }

        /// <summary>
        /// Runs the steps Scaling asks for (one step of dt when it is off). Forces applied before
        /// the call act through all of its steps and are cleared after them. A touching pair's
        /// OnCollision handlers run once per call, at the first step they touch in; their answer
        /// holds for the call's later steps. Disposed bodies leave, with their geoms and joints.
        /// </summary>
        public void Update(float dt)
        {
            BodyList.RemoveAll(b => b.IsDisposed);
            GeomList.RemoveAll(g => g.Body.IsDisposed);
            joints.RemoveAll(j => j.Body1.IsDisposed || j.Body2.IsDisposed);

            float interval = dt;
            int steps = Scaling.Enabled ? Scaling.GetSteps(dt, out interval) : 1;
            Stopwatch watch = Stopwatch.StartNew();
            verdicts.Clear();
            for (int i = 0; i < steps; i++)
                Step(interval);
            if (steps == 0)
                return;
            foreach (Body body in BodyList)
            {
                body.Force = Vector2.Zero;
                body.Torque = 0;
            }
            if (Scaling.Enabled)
                Scaling.Adjust(watch.Elapsed.TotalSeconds, steps * interval);
        }

        private void Step(float dt)
        {
            List<(Geom, Geom, ContactList)> arbiters = FindCollisions();
            Body[] bodies = BodyList.ToArray();
            foreach (Body body in bodies)
                body.IntegrateVelocity(dt, Gravity);
            foreach (Joint joint in joints)
                joint.Solve(false);
            foreach (var (a, b, contacts) in arbiters)
                Respond(a, b, contacts, false);
            foreach (Body body in bodies)
                body.IntegratePosition(dt);
            foreach (Joint joint in joints)
                joint.Solve(true);
            foreach (var (a, b, contacts) in arbiters)
                Respond(a, b, contacts, true);
        }

        /// <summary>
        /// Sweeps the geoms' AABBs along X, then finds the vertices of each overlapping pair that
        /// lie inside the other geom, and asks the pair's handlers whether to respond.
        /// </summary>
        private List<(Geom, Geom, ContactList)> FindCollisions()
        {
            List<(Geom, Geom, ContactList)> arbiters = new List<(Geom, Geom, ContactList)>();
            Geom[] geoms = GeomList.ToArray();
            float[] left = new float[geoms.Length];
            for (int i = 0; i < geoms.Length; i++)
                left[i] = geoms[i].AABB.Min.X;
            Array.Sort(left, geoms);
            for (int i = 0; i < geoms.Length; i++)
            {
                Geom a = geoms[i];
                for (int j = i + 1; j < geoms.Length && left[j] <= a.AABB.Max.X; j++)
                {
                    Geom b = geoms[j];
                    if (!AABB.Intersect(a.AABB, b.AABB) || !CanCollide(a, b))
                        continue;
                    ContactList contacts = new ContactList();
                    a.AddPointsInside(b, false, contacts);
                    b.AddPointsInside(a, true, contacts);
                    if (contacts.Count == 0)
                        continue;
                    bool respond;
                    if (!verdicts.TryGetValue((a, b), out respond))
                    {
                        respond = a.OnCollision == null || a.OnCollision(a, b, contacts);
                        respond = (b.OnCollision == null || b.OnCollision(b, a, contacts)) && respond;
                        verdicts[(a, b)] = verdicts[(b, a)] = respond;
                    }
                    if (respond)
                        arbiters.Add((a, b, contacts));
                }
            }
            return arbiters;
        }

        /// <summary>
        /// Geoms collide when either one's categories meet the other's CollidesWith, unless they
        /// share a body or a nonzero CollisionGroup, or both bodies are static.
        /// </summary>
        private static bool CanCollide(Geom a, Geom b)
        {
            if (a.Body == b.Body || (a.Body.IsStatic && b.Body.IsStatic))
                return false;
            if (a.CollisionGroup != 0 && a.CollisionGroup == b.CollisionGroup)
                return false;
            return (a.CollisionCategories & b.CollidesWith) != 0 || (b.CollisionCategories & a.CollidesWith) != 0;
        }

        /// <summary>
        /// Velocities: an impulse at each contact stops the bodies closing along its normal, with
        /// friction (the geometric mean of the coefficients) against sliding. Positions: the pair
        /// is pushed half of its deepest overlap apart, the lighter body moving more.
        /// </summary>
        private static void Respond(Geom geomA, Geom geomB, ContactList contacts, bool position)
        {
            Body a = geomA.Body, b = geomB.Body;
            float inverseMasses = a.InverseMass + b.InverseMass;
            if (inverseMasses == 0)
                return;
            if (position)
            {
                Contact deepest = contacts[0];
                foreach (Contact contact in contacts)
                    if (contact.Separation > deepest.Separation)
                        deepest = contact;
                float depth = deepest.Separation - AllowedPenetration;
                if (depth > 0)
                {
                    a.Position -= deepest.Normal * (depth * .5f * a.InverseMass / inverseMasses);
                    b.Position += deepest.Normal * (depth * .5f * b.InverseMass / inverseMasses);
                }
                return;
            }

            float friction = (float)Math.Sqrt(geomA.FrictionCoefficient * geomB.FrictionCoefficient);
            foreach (Contact contact in contacts)
            {
                Vector2 ra = contact.Position - a.Position, rb = contact.Position - b.Position, n = contact.Normal;
                Vector2 relative = b.VelocityAt(rb) - a.VelocityAt(ra);
                float closing = Vector2.Dot(relative, n);
                if (closing >= 0)
                    continue;
                float normalImpulse = -closing / Mass(a, b, ra, rb, n);
                Vector2 t = new Vector2(-n.Y, n.X);
                float tangentImpulse = -Vector2.Dot(relative, t) / Mass(a, b, ra, rb, t);
                tangentImpulse = Math.Max(-friction * normalImpulse, Math.Min(friction * normalImpulse, tangentImpulse));
                Vector2 impulse = n * normalImpulse + t * tangentImpulse;
                a.ApplyImpulse(impulse * -1, ra);
                b.ApplyImpulse(impulse, rb);
            }
        }

        private static float Mass(Body a, Body b, Vector2 ra, Vector2 rb, Vector2 direction)
        {
            float ca = Vector2.Cross(ra, direction), cb = Vector2.Cross(rb, direction);
            return a.InverseMass + b.InverseMass + a.InverseInertia * ca * ca + b.InverseInertia * cb * cb;
        }
    }
}
