// Stand-in for Farseer Physics 2.x's Geom (a polygon collision shape fixed to a body).
using System;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Mathematics;

namespace FarseerGames.FarseerPhysics.Collisions
{
    public class Geom
    {
        /// <summary>
        /// Raised with the geom it is attached to first; returning false skips the collision
        /// response for that pair.
        /// </summary>
        public delegate bool CollisionEventHandler(Geom geometry1, Geom geometry2, ContactList contactList);

        public CollisionEventHandler OnCollision;
        public object Tag;
        public CollisionCategory CollisionCategories = CollisionCategory.All;
        public CollisionCategory CollidesWith = CollisionCategory.All;
        public int CollisionGroup;
        public float FrictionCoefficient;

        private readonly Vertices worldVertices = new Vertices();
        private AABB aabb;
        private bool dirty;
        private Vector2 worldPosition;
        private float worldRotation;

        internal Geom(Body body, Vertices localVertices)
        {
            Body = body;
            SetVertices(localVertices);
        }

        public Body Body { get; private set; }

        /// <summary>
        /// The outline relative to the body's position, before its rotation.
        /// </summary>
        public Vertices LocalVertices { get; private set; }

        public AABB AABB
        {
            get
            {
                Update();
                return aabb;
            }
        }

        public void SetVertices(Vertices vertices)
        {
            LocalVertices = new Vertices(vertices);
            dirty = true;
        }

        /// <summary>
        /// World vertices and AABB follow the body whenever it has moved or turned.
        /// </summary>
        private void Update()
        {
            if (!dirty && worldPosition == Body.Position && worldRotation == Body.Rotation)
                return;
            dirty = false;
            worldPosition = Body.Position;
            worldRotation = Body.Rotation;
            worldVertices.Clear();
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = new Vector2(float.MinValue, float.MinValue);
            float cos = (float)Math.Cos(worldRotation), sin = (float)Math.Sin(worldRotation);
            foreach (Vector2 local in LocalVertices)
            {
                Vector2 v = new Vector2(worldPosition.X + local.X * cos - local.Y * sin, worldPosition.Y + local.X * sin + local.Y * cos);
                worldVertices.Add(v);
                min = new Vector2(Math.Min(min.X, v.X), Math.Min(min.Y, v.Y));
                max = new Vector2(Math.Max(max.X, v.X), Math.Max(max.Y, v.Y));
            }
            aabb = new AABB(min, max);
        }

        /// <summary>
        /// Adds a contact for each of this geom's vertices inside the other geom. Contact normals
        /// point the way the pair's second geom must move, so they are flipped when this one is it.
        /// </summary>
        internal void AddPointsInside(Geom other, bool thisIsSecond, ContactList contacts)
        {
            AABB otherBox = other.AABB;
            Update();
            foreach (Vector2 point in worldVertices)
            {
                Vector2 outward;
                float depth;
                if (otherBox.Contains(point) && other.Contains(point, out outward, out depth))
                    contacts.Add(new Contact(point, thisIsSecond ? outward : outward * -1, depth));
            }
        }

        /// <summary>
        /// Even-odd test, so concave outlines work; when inside, gives the unit direction to the
        /// nearest edge and the distance to it.
        /// </summary>
        private bool Contains(Vector2 p, out Vector2 outward, out float depth)
        {
            outward = Vector2.Zero;
            depth = float.MaxValue;
            bool inside = false;
            int n = worldVertices.Count;
            for (int i = 0, j = n - 1; i < n; j = i++)
            {
                Vector2 a = worldVertices[j], b = worldVertices[i];
                if ((a.Y > p.Y) != (b.Y > p.Y) && p.X < a.X + (p.Y - a.Y) / (b.Y - a.Y) * (b.X - a.X))
                    inside = !inside;
            }
            if (!inside)
                return false;

            for (int i = 0, j = n - 1; i < n; j = i++)
            {
                Vector2 a = worldVertices[j], edge = worldVertices[i] - a;
                float lengthSquared = Vector2.Dot(edge, edge);
                float t = lengthSquared > 0 ? Math.Max(0, Math.Min(1, Vector2.Dot(p - a, edge) / lengthSquared)) : 0;
                Vector2 toEdge = a + edge * t - p;
                float distance = toEdge.Length();
                if (distance < depth)
                {
                    depth = distance;
                    outward = toEdge;
                }
            }
            if (depth == 0)
                return false;
            outward = outward / depth;
            return true;
        }
    }
}
