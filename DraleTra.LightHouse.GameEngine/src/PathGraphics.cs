using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Mathematics;
using DraleTra.LightHouse.GameEngine.GameObjects;

namespace DraleTra.LightHouse.GameEngine
{
    /// <summary>
    /// Contains some utility functions for dealing with paths
    /// </summary>
    public class PathGraphics
    {
		/// <summary>
		/// Creates a closed path based on the given vertices
		/// </summary>
        public static Path CreateVertsPath(Vertices vertices)
        {
            Path path = new Path();

            PathGeometry geo = new PathGeometry();

            PathFigure fig = new PathFigure();
            fig.IsClosed = true;
			// Throws on an empty vertex list. The first vertex is also added as the last segment,
			// which closes the figure with a zero-length line.
			fig.StartPoint = new Point(vertices[0].X, vertices[0].Y);
            LineSegment segment;
            foreach (Vector2 vert in vertices)
            {
                segment = new LineSegment();
                segment.Point = new Point(vert.X, vert.Y);
                fig.Segments.Add(segment);
            }
            geo.Figures.Add(fig);

            path.Data = geo;

			// Size comes from the vertex bounding box; e.g. X from -5 to 15 gives a width of 20.
			path.Width = vertices.Max(v => v.X) - vertices.Min(v => v.X);
			path.Height = vertices.Max(v => v.Y) - vertices.Min(v => v.Y);

            return path;
        }

        /// <summary>
        /// Creates a closed path based on the geometry of a given object
        /// </summary>
        /// <param name="geom">path the create the figure for</param>
        /// <returns>new closed path</returns>
        public static Path CreateGeomPath(Geom geom)
        {
			return CreateVertsPath(geom.LocalVertices);
        }

		/// <summary>
		/// Creates a closed path based on the geomoetry of a given object
		/// </summary>
		/// <param name="geom">path the create the figure for</param>
		/// <param name="stroke">the brush to use for the path border</param>
		/// <returns>new closed path</returns>
		public static Path CreateGeomPath(Geom geom, Brush stroke)
		{
			Path path = CreateGeomPath(geom);
			path.Stroke = stroke;
			// Stroke thickness is always 1, whatever the brush.
			path.StrokeThickness = 1.0;
			return path;
		}

		public static GameSprite CreateGeomSpritePath(Geom geom, Brush stroke)
		{
			return new GameSprite(CreateGeomPath(geom, stroke));
		}
    }
}
