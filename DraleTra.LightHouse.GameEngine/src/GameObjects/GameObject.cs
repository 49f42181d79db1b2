/*
 * Extends the body-and-sprite object with a collision geometry, optional extra geometries and
 * lists of generic, engine and projector mounts. Every geometry is tagged with its owner, and the
 * geometries join and leave the physics simulator together with the body when the object is added
 * to or removed from the game manager. Before each simulation step the mounts update ahead of the
 * base logic. Cloning rebuilds the body, the main geometry, the sprite, the lifespan and the
 * mounts for a new owner.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using DraleTra.LightHouse.GameEngine.GameObjects.Mounts;
using DraleTra.LightHouse.GameEngine.GameObjects.Engines;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Mathematics;
using FarseerGames.FarseerPhysics.Factories;
using DraleTra.LightHouse.GameEngine.GameObjects.Projectors;
using System.Collections.Generic;

namespace DraleTra.LightHouse.GameEngine.GameObjects
{
    public class GameObject : SimpleObject
    {
        public Geom ObjectGeom { get; private set; }
        public List<Mount> GenericMounts { get; private set; }
        public List<EngineMount> EngineMounts { get; private set; }
        public List<ProjectorMount> ProjectorMounts { get; private set; }
        public List<Geom> AdditionalGeoms { get; private set; }

        /// <summary>
        /// Free-form values keyed by name; nothing in this class reads or writes them.
        /// </summary>
        internal Dictionary<String, object> extensionProperties = new Dictionary<string, object>();

        public GameObject(GameSprite sprite, Body body, Geom geom) : this(sprite, body, geom, new LifeSpan()) { }

        public GameObject(GameSprite sprite, Body body, Geom geom, TimeSpan lifeTime) : this(sprite, body, geom,new LifeSpan(lifeTime)) { }

        public GameObject(GameSprite sprite, Body body, Geom geom, LifeSpan lifeSpan):base(sprite,body,lifeSpan)
        {
            ObjectGeom = geom;
            // Tagging the geometry with its owner lets code that holds only the Geom get back to
            // the GameObject.
            geom.Tag = this;

            AdditionalGeoms = new List<Geom>();
            GenericMounts = new List<Mount>();
            EngineMounts = new List<EngineMount>();
            ProjectorMounts = new List<ProjectorMount>();

        }

        public void AddEngine(Vector2 location, float orientation, Engine engine)
        {
            EngineMount em = new EngineMount(location, orientation, this, engine);
            EngineMounts.Add(em);
        }

        public void AddProjector(Vector2 location, float orientation, Projector projector)
        {
            AddProjector(location, Vector2.Zero, orientation, projector);
        }
        public void AddProjector(Vector2 location, Vector2 offset, float orientation, Projector projector)
        {
            ProjectorMount pm = new ProjectorMount(location,offset, orientation, this, projector);
            ProjectorMounts.Add(pm);
        }

        /// <summary>
        /// Engines update first, then projectors, then generic mounts. Only after them does the
        /// base update run its updaters, binders and lifespan check, so mount effects apply before
        /// the lifespan can remove the object.
        /// </summary>
        public override void PreSimUpdate(TimeSpan elapsed)
        {
            EngineMounts.ForEach(e => e.PreSimUpdate(elapsed));
            ProjectorMounts.ForEach(p => p.PreSimUpdate(elapsed));
            GenericMounts.ForEach(m => m.PreSimUpdate(elapsed));

            base.PreSimUpdate(elapsed);



        }

        public override void PostSimUpdate(TimeSpan elapsed)
        {
            base.PostSimUpdate(elapsed);
        }


        /// <summary>
        /// Geometries already in the simulator are skipped, so adding the object again does not
        /// register them twice. Extra geometries are tagged here because they can be put in the
        /// list after construction.
        /// </summary>
        internal override void AddToGameManager(GameManager manager)
        {
            if (manager.Simulator.GeomList.Contains(ObjectGeom) == false)
            {
                manager.Simulator.Add(ObjectGeom);
            }

            AdditionalGeoms.ForEach(g =>
            {
                if (manager.Simulator.GeomList.Contains(g) == false)
                {
                    manager.Simulator.Add(g);
                }
                g.Tag = this;
            });
            

            base.AddToGameManager(manager);
        }

        internal override void RemoveFromGameManager(GameManager manager)
        {
            // This runs before the geometries leave the simulator, so BeforeRemoved handlers still
            // see them. The base method calls it again, but the Removing flag limits the event to
            // one firing.
            BeforeRemove();
            manager.Simulator.Remove(ObjectGeom);

            AdditionalGeoms.ForEach(g =>
            {
                manager.Simulator.Remove(g);
            });
            base.RemoveFromGameManager(manager);

        }

        public override GameObject Clone()
        {
            // The copy's body starts at the origin with the same gravity setting, and the geometry
            // is rebuilt on that body. Each mount is cloned with the new object as its owner.
            Body b = BodyFactory.Instance.CreateBody(ObjectBody);
            b.Position = new Vector2(0, 0);
            b.IgnoreGravity = ObjectBody.IgnoreGravity;
            Geom g = GeomFactory.Instance.CreateGeom(b, ObjectGeom);


            GameObject gobjClone = new GameObject(Sprite.Clone(), b, g,LifeSpan.Clone());
            GenericMounts.ForEach(m => gobjClone.GenericMounts.Add(m.Clone(gobjClone)));
            EngineMounts.ForEach(e => gobjClone.EngineMounts.Add((EngineMount)e.Clone(gobjClone)));
            ProjectorMounts.ForEach(p => gobjClone.ProjectorMounts.Add((ProjectorMount)p.Clone(gobjClone)));
            
            return gobjClone;
        }

        public override void Dispose()
        {
            // The lists are emptied before the base method disposes the body and sprite.
            AdditionalGeoms.Clear();
            EngineMounts.Clear();
            ProjectorMounts.Clear();
            GenericMounts.Clear();
            
            base.Dispose();
        }
    }
}
