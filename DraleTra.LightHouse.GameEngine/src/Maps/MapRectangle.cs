/*
 * Builds a solid rectangle game object from map data. It creates a Farseer body and a rectangle
 * geom of the given width and height, draws a path from the geom, and applies the texture if one
 * is set. These are wrapped in a GameObject, which is then placed at the item's position. Width
 * and Height are dependency properties that default to 0.
 */
using System.Windows;
using System.Windows.Shapes;
using DraleTra.LightHouse.GameEngine.GameObjects;
using FarseerGames.FarseerPhysics.Mathematics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Collisions;
namespace DraleTra.LightHouse.GameEngine.Maps
{
    public class MapRectangle : MapItem
    {
        #region Dependency Properties

        /// <summary>
        /// Registered with the property system, so they can be set through styles or bindings.
        /// Their default of 0.0 gives a zero-size body unless they are set.
        /// </summary>
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register(
            "Width", typeof(double), typeof(MapRectangle),
            new PropertyMetadata(0.0));
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register(
            "Height", typeof(double), typeof(MapRectangle),
            new PropertyMetadata(0.0));

        #endregion
        public double Width
        {
            get { return (double)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }
        public double Height
        {
            get { return (double)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        /// <summary>
        /// The body uses a mass of 1.0 and the geom uses the same width and height. Both are
        /// registered with the shared simulator.
        /// </summary>
        public override GameObject CreateGameObject(Mapper mapper)
        {
            //We need to create a Body
            Body body = BodyFactory.Instance.CreateRectangleBody(GameManager.Current.Simulator, (float)Width, (float)Height, 1.0f);
            //We need to create a Geom
            Geom geom = GeomFactory.Instance.CreateRectangleGeom(GameManager.Current.Simulator, body, (float)Width, (float)Height);

            //We need to create the items graphics
            Path p = PathGraphics.CreateGeomPath(geom);
            if (Texture != null)
                Texture.ApplyTexture(p);
            
            //And we need to create a gameobject to hold it all
            GameObject gameObject = new GameObject(new GameSprite(p,Width,Height), body, geom);

            // Posistion gives the body's position in world units.
            body.Position = new Vector2((float)Posistion.X, (float)Posistion.Y);
            geom.FrictionCoefficient = 100.0f;

            // Runs last, after the position and a friction of 100 are set, so any friction it
            // assigns replaces that value.
            Physics.ApplyProperties(gameObject);

            return gameObject;
        }
    }
}
