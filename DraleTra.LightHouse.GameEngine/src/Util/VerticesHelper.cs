/*
 * Bridges screen points and physics vectors, wraps angles, reads vertex lists from text and finds
 * a list's nearest vertex; the static methods share no state.
 */
using System;
using System.Globalization;
using System.Windows;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Mathematics;

namespace DraleTra.LightHouse.GameEngine.Util
{
    /// <summary>
    /// Conversions between screen points, physics vectors and vertex lists.
    /// </summary>
    public static class VerticesHelper
    {
        public static Vector2 ToVector(this Point point)
        {
            // Narrowing each double to float can lose digits; ToPoint widens back without further
            // loss.
            return new Vector2((float)point.X, (float)point.Y);
        }

        public static Point ToPoint(this Vector2 vector)
        {
            return new Point(vector.X, vector.Y);
        }

        /// <summary>
        /// Wraps an angle into [0, 2pi).
        /// </summary>
        public static float NormalizeRadians(this float radians)
        {
            // The remainder keeps the input's sign, so -1 stays -1 and the next line adds a turn,
            // giving about 5.28.
            radians %= MathHelper.TwoPi;
            return radians < 0 ? radians + MathHelper.TwoPi : radians;
        }

        /// <summary>
        /// Reads "x,y x,y ..." into vertices.
        /// </summary>
        public static Vertices VerticesFromString(string points)
        {
            Vertices vertices = new Vertices();
            // Only spaces separate points; invariant culture makes the decimal mark a dot, and an
            // entry without a comma throws.
            foreach (string point in points.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] xy = point.Split(',');
                vertices.Add(new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture)));
            }
            return vertices;
        }

        /// <summary>
        /// The vertex nearest to the given point.
        /// </summary>
        public static Vector2 GetClosestVector(Vertices vertices, Vector2 point)
        {
            // An empty list throws here; the strict comparison keeps the first of equally near
            // vertices.
            Vector2 closest = vertices[0];
            foreach (Vector2 vertex in vertices)
            {
                if (Calculator.DistanceBetweenPointAndPoint(vertex, point) < Calculator.DistanceBetweenPointAndPoint(closest, point))
                {
                    closest = vertex;
                }
            }
            return closest;
        }
    }
}
