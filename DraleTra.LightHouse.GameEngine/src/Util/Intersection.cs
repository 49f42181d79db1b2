/*
 * A value type that holds the point where two polygon edges cross, plus the two end points of each
 * edge. ToString shows only the crossing point.
 */
using FarseerGames.FarseerPhysics.Mathematics;

namespace DraleTra.LightHouse.GameEngine.Util
{
    public struct Intersection
    {
        public Intersection(Vector2 intersectingPoint, Vector2 poly1Pt1, Vector2 poly1Pt2, 
            Vector2 poly2Pt1, Vector2 poly2Pt2)
            :this()
        {
            IntersectingPoint = intersectingPoint;
            Polygon1Vector1 = poly1Pt1;
            Polygon1Vector2 = poly1Pt2;
            Polygon2Vector1 = poly2Pt1;
            Polygon2Vector2 = poly2Pt2;
        }

        public Vector2 IntersectingPoint { get; set; }
        public Vector2 Polygon1Vector1 { get; set; }
        public Vector2 Polygon1Vector2 { get; set; }
        public Vector2 Polygon2Vector1 { get; set; }
        public Vector2 Polygon2Vector2 { get; set; }
        public override string ToString()
        {
            return IntersectingPoint.ToString();
        }
    }
}
