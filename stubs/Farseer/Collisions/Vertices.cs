// Stand-in for Farseer Physics 2.x's Vertices (a polygon outline; the last point may repeat the first).
using System;
using System.Collections.Generic;
using FarseerGames.FarseerPhysics.Mathematics;

namespace FarseerGames.FarseerPhysics.Collisions
{
    public class Vertices : List<Vector2>
    {
        public Vertices() { }

        public Vertices(Vertices vertices) : base(vertices) { }

        /// <summary>
        /// Area-weighted centre; a list with no area gives the mean of its points.
        /// </summary>
        public Vector2 GetCentroid()
        {
            float area = 0;
            Vector2 sum = Vector2.Zero;
            for (int i = 0; i < Count; i++)
            {
                Vector2 a = this[i], b = this[(i + 1) % Count];
                float cross = Vector2.Cross(a, b);
                area += cross;
                sum += (a + b) * cross;
            }
            if (area != 0)
                return sum / (3 * area);

            foreach (Vector2 v in this)
                sum += v;
            return Count == 0 ? sum : sum / Count;
        }

        /// <summary>
        /// Polar moment of inertia about the centroid for a unit mass spread over the polygon.
        /// </summary>
        public float GetMomentOfInertia()
        {
            Vector2 c = GetCentroid();
            float numerator = 0, denominator = 0;
            for (int i = 0; i < Count; i++)
            {
                Vector2 a = this[i] - c, b = this[(i + 1) % Count] - c;
                float cross = Vector2.Cross(a, b);
                numerator += cross * (Vector2.Dot(a, a) + Vector2.Dot(a, b) + Vector2.Dot(b, b));
                denominator += cross;
            }
            return denominator == 0 ? 0 : numerator / (6 * denominator);
        }

        /// <summary>
        /// Adds evenly spaced points along every edge (the closing one too) longer than
        /// maxEdgeLength, so no edge is longer afterwards.
        /// </summary>
        public void SubDivideEdges(float maxEdgeLength)
        {
            List<Vector2> points = new List<Vector2>();
            for (int i = 0; i < Count; i++)
            {
                Vector2 a = this[i], b = this[(i + 1) % Count];
                points.Add(a);
                int parts = (int)Math.Ceiling((b - a).Length() / maxEdgeLength);
                for (int p = 1; p < parts; p++)
                    points.Add(a + (b - a) * ((float)p / parts));
            }
            Clear();
            AddRange(points);
        }
    }
}
