/*
 * Abstract map element that holds an item's position and its named physics and texture settings as
 * dependency properties. SetTexture and SetPhysicsProperties resolve the names to objects through
 * a Mapper. Subclasses build a GameObject in CreateGameObject and read the resolved Texture and
 * Physics there, so the names must be resolved first to take effect.
 */
using System.Windows;
using DraleTra.LightHouse.GameEngine.GameObjects;
using FarseerGames.FarseerPhysics.Factories;

namespace DraleTra.LightHouse.GameEngine.Maps
{
    public abstract class MapItem : FrameworkTemplate
    {
        #region Dependancy Properties
        public static readonly DependencyProperty PhysicsNameProperty =
            DependencyProperty.Register("PhysicsName", typeof(string), typeof(MapItem), new PropertyMetadata(string.Empty));
        public string PhysicsName
        {
            get { return (string)this.GetValue(PhysicsNameProperty); }
            set { this.SetValue(PhysicsNameProperty, value); }
        }

        /// <summary>
        /// The default PhysicsProperties instance is created once, at registration, so every item
        /// without its own Physics shares that one object.
        /// </summary>
        public static readonly DependencyProperty PhysicsProperty =
            DependencyProperty.Register("Physics", typeof(PhysicsProperties), typeof(MapItem), new PropertyMetadata(new PhysicsProperties()));
        public PhysicsProperties Physics
        {
            get { return (PhysicsProperties)this.GetValue(PhysicsProperty); }
            set { this.SetValue(PhysicsProperty, value); }
        }

        public static readonly DependencyProperty TextureNameProperty =
            DependencyProperty.Register("TextureName", typeof(string), typeof(MapItem), new PropertyMetadata(string.Empty));
        public string TextureName
        {
            get { return (string)this.GetValue(TextureNameProperty); }
            set { this.SetValue(TextureNameProperty, value); }
        }

        /// <summary>
        /// Texture stays null until SetTexture resolves a name or a texture is assigned directly.
        /// </summary>
        public static readonly DependencyProperty TextureProperty =
            DependencyProperty.Register("Texture", typeof(Texture), typeof(MapItem), new PropertyMetadata(null, null));
        public Texture Texture
        {
            get { return (Texture)this.GetValue(TextureProperty); }
            set { this.SetValue(TextureProperty, value); }
        }

        public static readonly DependencyProperty PosistionProperty =
            DependencyProperty.Register("Posistion", typeof(Point), typeof(MapItem), new PropertyMetadata(default(Point)));
        public Point Posistion
        {
            get { return (Point)this.GetValue(PosistionProperty); }
            set { this.SetValue(PosistionProperty, value); }
        }
        #endregion
        /// <summary>
        /// Create a GameObject
        /// </summary>
        public abstract GameObject CreateGameObject(Mapper mapper);
        
        public void SetTexture(Mapper mapper)
        {
            // An empty name leaves any texture already assigned in place.
            if (TextureName != string.Empty)
            {
                this.Texture = mapper.GetTexture(TextureName);
            }
        }

        public void SetPhysicsProperties(Mapper mapper)
        {
            // In the same way, without a name the shared default or a directly assigned Physics is
            // kept.
            if (PhysicsName != string.Empty)
            {
                this.Physics = mapper.GetPhysicsProperties(this.PhysicsName);
            }
        }
    }
}
