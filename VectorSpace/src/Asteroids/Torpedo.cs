using System;
using System.Windows;
using System.Windows.Controls;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Mathematics;
using DraleTra.LightHouse.GameEngine;
using DraleTra.LightHouse.GameEngine.GameObjects;
using DraleTra.LightHouse.GameEngine.GameObjects.Engines;


namespace VectorSpace.Asteroids
{
    /// <summary>
    /// Self-steering torpedo that lasts 10 seconds (the TimeSpan passed to the base constructor).
    /// It pushes whatever it hits and then removes itself.
    /// </summary>
    public class Torpedo : GameObject
    {
        private Torpedo(GameSprite sprite, Body body, Geom geom)
            : base(sprite, body, geom, TimeSpan.FromSeconds(10)) 
        {
            ObjectGeom.OnCollision += new Geom.CollisionEventHandler(HandleCollision);
        }

        #region Functions
        public static GameObject CreateTorpedo()
        {
            // The very large rotational drag keeps the torpedo from spinning, so its thrusters
            // stay pointed the way they were mounted.
            Body b = BodyFactory.Instance.CreateCircleBody(12, 100f);
            b.LinearDragCoefficient = 100f;

            // disable rotation on the torpedo
            b.RotationalDragCoefficient = 10000f;


            Geom g = GeomFactory.Instance.CreateCircleGeom(b, 3f, 12);
            // It only collides with category 1 geoms.
            g.CollisionCategories = CollisionCategory.Cat1;
            g.CollidesWith = CollisionCategory.Cat1;


            GameSprite s = new GameSprite(typeof(Graphics.Torpedo), new Vector2(6f, 6f));
            Torpedo torp = new Torpedo(s, b, g);
            // Steering is done by Enemy3Brain before each simulation step, using the engine mounts
            // added below.
            torp.PreSimExternalUpdater = new SimpleObject.ExternalUpdater(new Enemy3Brain().Update);

            // let's add some engines! :)
            torp.AddEngine(new Vector2(0f, 0f),
                            Calculator.DegreesToRadians(180f),
                            new Engine(200000f));

            // These two side engines at (0,-12) face 270° and 90° to turn the torpedo. Their order
            // sets EngineMounts indexes, which the steering code relies on.
            torp.AddEngine(new Vector2(0f, -12f),
                            Calculator.DegreesToRadians(270f),
                            new Engine(500000f));

            torp.AddEngine(new Vector2(0f, -12f),
                            Calculator.DegreesToRadians(90f),
                            new Engine(500000f));

            torp.Tag = "torpedo";

            return torp;
        }



        /// <summary>
        /// Creates a copy of the object.
        /// This works by creating copies of our main GameObjects (body, geom, etc)
        /// </summary>
        /// <returns>Cloned GameObject</returns>
        public override GameObject Clone()
        {
            // A clone is a new torpedo, not a copy of this one's state.
            return Torpedo.CreateTorpedo();
        }
        #endregion



        /// <summary>
        /// Handles the HandleCollision events of the geom control.
        /// </summary>
        /// <param name="geomThis">The geom this.</param>
        /// <param name="geomOther">The geom other.</param>
        /// <param name="contacts">The contacts.</param>
        /// <returns></returns>
        public bool HandleCollision(Geom geomThis, Geom geomOther, ContactList contacts)
        {
            // parcel setting explosions...
            GameManager.Current.ParticleGenerators["explosion"].
                CreateInstance(ObjectBody.Position, ObjectBody.LinearVelocity / 10f);

            // apply some force in the direction it's moving!
            geomOther.Body.ApplyForceAtWorldPoint(
                Calculator.RadiansToVector(Calculator.VectorToRadians(ObjectBody.LinearVelocity)) * 1E5f,
                contacts[0].Position);


            // The torpedo removes itself on its first collision of any kind, so it never hits
            // anything twice.
            GameManager.Current.RemoveObject(this);


            // always return true!
            return true;
        }
    }
}
