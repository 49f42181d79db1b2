/*
 * Static map polygon whose shape comes from a point string. CreateGameObject parses PointsData
 * into Points and builds a static Farseer body and polygon geometry from them. It draws the
 * geometry as a textured Path, places the body at Posistion and applies the item's physics
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Shapes;
using DraleTra.LightHouse.GameEngine.GameObjects;
using DraleTra.LightHouse.GameEngine.Util;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Factories;
using Path = System.Windows.Shapes.Path;

namespace DraleTra.LightHouse.GameEngine.Maps
{
    public class MapPolygon : MapItem
    {
        public static readonly DependencyProperty PointsDataProperty =
            DependencyProperty.Register("PointsData", typeof(string), typeof(MapPolygon), new PropertyMetadata(string.Empty));
        public string PointsData
        {
            get { return (string)GetValue(PointsDataProperty); }
            set { SetValue(PointsDataProperty, value); }
        }

        /// <summary>
        /// Each polygon gets its own list in its constructor, which parsing clears and refills.
        /// </summary>
        public static readonly DependencyProperty PointsProperty =
            DependencyProperty.Register("Points", typeof(List<Point>), typeof(MapPolygon), new PropertyMetadata(new List<Point>()));
        public List<Point> Points
        {
            get { return (List<Point>)GetValue(PointsProperty); }
            set { SetValue(PointsProperty, value); }
        }

        public MapPolygon()
        {
            // Replaces the registered default list, which would otherwise be one list shared by
            // every polygon and cleared by each parse.
            Points = new List<Point>();
        }

        public override GameObject CreateGameObject(Mapper mapper)
        {
            //parse Points data
            ParsePointsData();
            //create Vertices for polygon points
            Vertices verts = new Vertices();
            Points.ForEach(p => verts.Add(p.ToVector()));
            //create body for collision checking
            var body = BodyFactory.Instance.CreatePolygonBody(GameManager.Current.Simulator, verts, 1);
            // A static body is not moved by the simulation.
            body.IsStatic = true;

            //create collision geometry for body
            var geom = GeomFactory.Instance.CreatePolygonGeom(GameManager.Current.Simulator, body, verts, 0);

            //create Path Element for graphics
            Path path = PathGraphics.CreateGeomPath(geom);
            
            //apply texture
            if (Texture != null)
            {
                Texture.ApplyTexture(path);
            }

            //create GameObject and set body position
            GameObject retval = new GameObject(new GameSprite(path), body, geom);
            body.Position = new FarseerGames.FarseerPhysics.Mathematics.Vector2(
                (float)this.Posistion.X, (float)this.Posistion.Y);
            // Set before ApplyProperties, so any friction that call assigns takes precedence.
            geom.FrictionCoefficient = 100;
            this.Physics.ApplyProperties(retval);
            return retval;
        }

        private void ParsePointsData()
        {
            string ptData = this.PointsData;
            var straightData = this.Points;
            // An empty PointsData keeps Points as they are, for example a list assigned directly.
            if (ptData != string.Empty)
            {
                straightData.Clear();
                // Worked: "0,0 100,0 100,20" splits on spaces into three pairs and gives the
                // points (0,0), (100,0) and (100,20). Repeated spaces are skipped.
                string[] ptStrings = ptData.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string ptStr in ptStrings)
                {
                    string[] nums = ptStr.Split(new char[] { ',' });
                    // The invariant culture keeps the dot as the decimal separator. A pair without
                    // a comma throws IndexOutOfRangeException, a non-number throws
                    // FormatException, and any coordinates beyond two are ignored.
                    straightData.Add(new Point(double.Parse(nums[0], CultureInfo.InvariantCulture), double.Parse(nums[1], CultureInfo.InvariantCulture)));
                }
            }
        }
    }
}
