/*
 * Holds a map's physics resources, textures, reusable reference items and placed map objects, and
 * turns the map objects into game objects. CreateMap first resolves texture and physics settings
 * on every reference item. It then resolves each map object, builds its game object and adds any
 * non-null result to the current game. The name lookups return the first matching resource or
 * item, or null when none matches.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DraleTra.LightHouse.GameEngine.GameObjects;

namespace DraleTra.LightHouse.GameEngine.Maps
{
    public class Mapper : Control
    {
        #region Constructors

        /// <summary>
        /// Each Mapper gets its own collections in its constructor, so no two share an instance.
        /// </summary>
        public static readonly DependencyProperty PhysicsResourcesProperty = DependencyProperty.Register(
            "PhysicsResources", typeof(ObservableCollection<PhysicsProperties>), typeof(Mapper),
            new PropertyMetadata(new ObservableCollection<PhysicsProperties>()));

        public static readonly DependencyProperty TexturesProperty = DependencyProperty.Register(
            "Textures", typeof(ObservableCollection<Texture>), typeof(Mapper),
            new PropertyMetadata(new ObservableCollection<Texture>()));

        public static readonly DependencyProperty ReferenceItemsProperty = DependencyProperty.Register(
            "ReferenceItems", typeof(ObservableCollection<MapItem>), typeof(Mapper),
            new PropertyMetadata(new ObservableCollection<MapItem>()));

        public static readonly DependencyProperty MapObjectsProperty = DependencyProperty.Register(
            "MapObjects", typeof(ObservableCollection<MapItem>), typeof(Mapper),
            new PropertyMetadata(new ObservableCollection<MapItem>()));

        public Mapper()
        {
            PhysicsResources = new ObservableCollection<PhysicsProperties>();
            Textures = new ObservableCollection<Texture>();
            ReferenceItems = new ObservableCollection<MapItem>();
            MapObjects = new ObservableCollection<MapItem>();
        }

        //---------------------------------------

        public ObservableCollection<PhysicsProperties> PhysicsResources
        {
            // Each getter reads the dependency property value, so setting a property replaces the
            // collection the constructor assigned.
            get { return (ObservableCollection<PhysicsProperties>)GetValue(PhysicsResourcesProperty); }
            set { SetValue(PhysicsResourcesProperty, value); }
        }

        public ObservableCollection<Texture> Textures
        {
            get { return (ObservableCollection<Texture>)GetValue(TexturesProperty); }
            set { SetValue(TexturesProperty, value); }
        }

        public ObservableCollection<MapItem> ReferenceItems
        {
            get { return (ObservableCollection<MapItem>)GetValue(ReferenceItemsProperty); }
            set { SetValue(ReferenceItemsProperty, value); }
        }

        public ObservableCollection<MapItem> MapObjects
        {
            get { return (ObservableCollection<MapItem>)GetValue(MapObjectsProperty); }
            set { SetValue(MapObjectsProperty, value); }
        }

        public void CreateMap()
        {
            // Reference items are resolved first because referers in MapObjects ask them to build
            // game objects during the second loop.
            foreach (MapItem mapitem in ReferenceItems)
            {
                mapitem.SetTexture(this);
                mapitem.SetPhysicsProperties(this);
            }

            foreach (MapItem mapitem in MapObjects)
            {
                mapitem.SetTexture(this);
                mapitem.SetPhysicsProperties(this);
                // Texture and physics are set before CreateGameObject so the item's own settings
                // are in place when the object is built.
                GameObject gobj = mapitem.CreateGameObject(this);
                // A map item may produce no game object, for example a referer with an empty
                // reference name, and then nothing is added.
                if (gobj != null)
                    GameManager.Current.AddObject(gobj);

            }
        }

        public MapItem GetReferenceItem(string name)
        {
            // Compares each element's Name exactly with string equality. Among duplicates the
            // first match wins, and null comes back when nothing matches.
            return this.ReferenceItems.FirstOrDefault(r => (string)r.GetValue(NameProperty) == name);
        }

        public Texture GetTexture(string name)
        {
            // Same first-match-or-null lookup, over Textures.
            return this.Textures.FirstOrDefault(t => (string)t.GetValue(NameProperty) == name);
        }

        public PhysicsProperties GetPhysicsProperties(string name)
        {
            // Same first-match-or-null lookup, over PhysicsResources.
            return this.PhysicsResources.FirstOrDefault(p => (string)p.GetValue(NameProperty) == name);
        }


        #endregion Constructors
    }
}
