/*
 * Builds an enemy base station as a game object made of a heavy Farseer polygon body with strong
 * drag, a sprite showing the Graphics.BaseStation control, and a polygon geom placed in the enemy
 * collision categories. The body also gets three engines and two projectors. The constructor is
 * private, so CreateBaseStation is the only way to obtain one. Shields starts at 1, and the
 * property stores any value without clamping it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using DraleTra.LightHouse.GameEngine.GameObjects;
using DraleTra.LightHouse.GameEngine.GameObjects.Engines;
using DraleTra.LightHouse.GameEngine.GameObjects.Projectors;
using DraleTra.LightHouse.GameEngine.Util;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Mathematics;
using VectorSpace.Graphics;

namespace VectorSpace.Asteroids
{
    public class BaseStation : GameObject
    {
        private double m_shields;

		private BaseStation(GameSprite sprite, Body body, Geom geom)
            : base(sprite, body, geom)
        {
            m_shields = 1;
        }


        /// <summary>
        /// Shield percentage.
        /// </summary>
        public double Shields
        {
            get { return m_shields; }
            set { m_shields = value; }
        }

        public static BaseStation CreateBaseStation(Vector2 position)
        {
            // The outline is a 100 by 100 octagon with 25-unit corner cuts, and its last point
            // repeats the first.
            Vertices vertices = VerticesHelper.VerticesFromString(
                "0,25 25,0 75,0 100,25 100,75 75,100 25,100 0,75 0,25");
            Body body = BodyFactory.Instance.CreatePolygonBody(vertices, 50000f);
            body.Position = position;
            body.LinearDragCoefficient = 1000;
            body.RotationalDragCoefficient = 100000000;
            // The sprite takes its centroid before SubDivideEdges runs, so the centroid comes from
            // the coarse octagon outline.
            GameSprite sprite = new GameSprite(typeof(VectorSpace.Graphics.BaseStation), vertices.GetCentroid());

            // SubDivideEdges changes this vertex list, and only the collision geom is built from
            // the subdivided outline.
            vertices.SubDivideEdges(1);
            Geom geom = GeomFactory.Instance.CreatePolygonGeom(body, vertices, 0);
            GameObjectFactory.SetEnemyGeomCollisionCats(geom);

            BaseStation gObject = new BaseStation(sprite, body, geom);


            // This engine sits at the body origin facing 180 degrees and is built with 20000.
            gObject.AddEngine(new Vector2(0, 0), Calculator.DegreesToRadians(180), 
                new Engine(20000f));

            // This engine and the next share the offset (0, -50) but face opposite ways, 270 and
            // 90 degrees, and each is built with 25000000.
            gObject.AddEngine(new Vector2(0, -50), Calculator.DegreesToRadians(270), 
                new Engine(25000000));
            gObject.AddEngine(new Vector2(0, -50), Calculator.DegreesToRadians(90), 
                new Engine(25000000));

            // The delegate builds a fresh Bullet3 bullet for each shot and puts it in collision
            // category Cat1, colliding only with Cat1; the projector is built with 1500 and a 200
            // ms TimeSpan.
            Projector projector = new VelocityProjector(
                delegate()
                {
                    Bullet bullet = Bullet.CreateBulletObject(
                        typeof(Bullet3), 1f, 250000f);
                    bullet.ObjectGeom.CollisionCategories = CollisionCategory.Cat1;
                    bullet.ObjectGeom.CollidesWith = CollisionCategory.Cat1;
                    return bullet;
                }, 1500f, new TimeSpan(0, 0, 0, 0, 200));

            gObject.AddProjector(new Vector2(0, -55), 0, projector);

            // The torpedo projector receives Torpedo.CreateTorpedo as its factory, with 150 and a
            // three-second TimeSpan.
            projector = new VelocityProjector(Torpedo.CreateTorpedo, 150, TimeSpan.FromSeconds(3));
            gObject.AddProjector(new Vector2(0, 0), 1, projector);

            return gObject;
        }
	}
}
