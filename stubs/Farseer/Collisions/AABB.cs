// Stand-in for Farseer Physics 2.x's AABB (axis-aligned bounding box in world space).
using FarseerGames.FarseerPhysics.Mathematics;

namespace FarseerGames.FarseerPhysics.Collisions
{
    public class AABB
    {
        internal AABB(Vector2 min, Vector2 max)
        {
            Min = min;
            Max = max;
        }

        public Vector2 Min { get; private set; }
        public Vector2 Max { get; private set; }

        public static bool Intersect(AABB aabb1, AABB aabb2)
        {
            return aabb1.Min.X <= aabb2.Max.X && aabb2.Min.X <= aabb1.Max.X &&
                   aabb1.Min.Y <= aabb2.Max.Y && aabb2.Min.Y <= aabb1.Max.Y;
        }

        internal bool Contains(Vector2 point)
        {
            return point.X >= Min.X && point.X <= Max.X && point.Y >= Min.Y && point.Y <= Max.Y;
        }
    }
}
