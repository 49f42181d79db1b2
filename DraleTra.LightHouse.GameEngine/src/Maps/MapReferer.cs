/*
 * Builds a map item by borrowing a named reference item's game object and then applying this
 * item's own position, texture and physics properties.
 */
using System;
using System.Windows;
using DraleTra.LightHouse.GameEngine.GameObjects;
using DraleTra.LightHouse.GameEngine.Util;
using FarseerGames.FarseerPhysics.Mathematics;

namespace DraleTra.LightHouse.GameEngine.Maps
{
    public class MapReferer : MapItem
    {
        #region Constructors

        public MapReferer()
            : base()
        {
        }

        public static readonly DependencyProperty ReferenceNameProperty = DependencyProperty.Register("ReferenceName", typeof(String),
            typeof(MapItem), new PropertyMetadata(string.Empty));

        #endregion Constructors

        /// <summary>
        /// Gets the name of the map item that this item should act as.
        /// </summary>
        public String ReferenceName
        {
            get { return (String)GetValue(ReferenceNameProperty); }
            set { SetValue(ReferenceNameProperty, value); }
        }

        public override GameObject CreateGameObject(Mapper mapper)
        {
            GameObject gobj = null;
            // With no reference name, nothing is built and null is returned, which
            // Mapper.CreateMap skips.
            if (ReferenceName != string.Empty)
            {
                MapItem reference = mapper.GetReferenceItem(this.ReferenceName);
                // The name must match an entry in the mapper's ReferenceItems. The position,
                // texture and physics applied afterward replace those of the borrowed object.
                gobj = reference.CreateGameObject(mapper);
                gobj.ObjectBody.Position = VerticesHelper.ToVector(this.Posistion);
                if (Texture != null)
                    Texture.ApplyTexture(gobj.Sprite.GfxElement);
                Physics.ApplyProperties(gobj);
            }

            return gobj;
        }
    }
}
