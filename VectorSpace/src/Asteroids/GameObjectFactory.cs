/*
 * Builds the game's ready-to-use objects: the player ship, three enemy kinds and asteroids. Each
 * builder pairs a Farseer body, a collision geom and a GameSprite into a GameObject, then attaches
 * engines (offset, angle in radians, engine object) and bullet projectors. Enemy geoms lose the
 * Cat1 and Cat2 collision bits, while enemy bullets are set to Cat1 only, so those bullets and
 * enemy hulls share no category. The asteroid builders add the asteroid to the manager, move it
 * until its spot is free and away from a reference point, then colour it and hook Aster_Collision
 * for sound.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Mathematics;

using DraleTra.LightHouse.GameEngine;
using DraleTra.LightHouse.GameEngine.GameObjects;
using DraleTra.LightHouse.GameEngine.GameObjects.Engines;
using DraleTra.LightHouse.GameEngine.GameObjects.Projectors;

using VectorSpace.Graphics;

namespace VectorSpace.Asteroids
{
    public static class GameObjectFactory
    {

        /// <summary>
        /// Unlike the enemy builders, the body and geom for the player ship are created through the
        /// given simulator.
        /// </summary>
        public static GameObject CreateShip2(PhysicsSimulator simulator, Vector2 position)
        {

            // A triangle with its apex at (16,0) and its base along y = 32; the first point is
            // repeated at the end to close the outline.
            Vertices verts3 = new Vertices();
            verts3.Add(new Vector2(32, 32));
            verts3.Add(new Vector2(0, 32));
            verts3.Add(new Vector2(16, 0));
            verts3.Add(new Vector2(32, 32));

            Body body3 = BodyFactory.Instance.CreatePolygonBody(simulator, verts3, 200);
            body3.Position = position;
            // These are assigned after creation, so they replace whatever values the factory gave
            // the mass-200 body.
            body3.MomentOfInertia = 80000;
            body3.LinearDragCoefficient = 200f;
            body3.RotationalDragCoefficient = 60000;

            // The sprite reads the centroid before SubDivideEdges runs, so only the collision geom
            // uses the denser vertex list.
            GameSprite sprite = new GameSprite(typeof(SpaceShip), verts3.GetCentroid());
            verts3.SubDivideEdges(.75f);
            Geom geom = GeomFactory.Instance.CreatePolygonGeom(simulator, body3, verts3, 1);

            GameObject RocketShip = new GameObject(sprite, body3, geom);

            // This engine is moving the ship to the left
            RocketShip.AddEngine(new Vector2(-15, -20), Calculator.DegreesToRadians(122), new Engine(150000));

            // This engine is moving the ship to the right
            RocketShip.AddEngine(new Vector2(15, -20), Calculator.DegreesToRadians(238), new Engine(150000));

            // This engine is the thrust
            RocketShip.AddEngine(new Vector2(0, 0), Calculator.DegreesToRadians(180), new BurstEngine(300000, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(10)));

            // Bullets come from the delegate rather than from a shared instance; the TimeSpan
            // arguments are days, hours, minutes, seconds and milliseconds, giving 100 ms.
            Projector projector = new VelocityProjector(() => Bullet.CreateBulletObject(1f), 1200, new TimeSpan(0 /*days*/, 0 /*hours*/, 0 /*minutes*/ ,0 /*seconds*/, 100));
                                                      
            projector.AddProjectileDelay(new ProjectileBuffer(6, TimeSpan.FromSeconds(1)));
            RocketShip.AddProjector(new Vector2(0, -25), 0f, projector);
            // SpaceShipAnimator.Update is stored as the ship's post-simulation updater.
            RocketShip.PostSimExternalUpdater = SpaceShipAnimator.Update;

            return RocketShip;
        }

       
        /// <summary>
        /// Clears only the Cat1 and Cat2 bits with AND-NOT and keeps every other bit, so a mask of
        /// All becomes All without Cat1 and Cat2. Both what the geom is and what it collides with
        /// lose those bits.
        /// </summary>
        public static void SetEnemyGeomCollisionCats(Geom geom)
        {
            geom.CollidesWith &= ~(CollisionCategory.Cat1 | CollisionCategory.Cat2);
            geom.CollisionCategories &= ~(CollisionCategory.Cat1 | CollisionCategory.Cat2);
        }


        /// <summary>
        /// A circle enemy of radius 24 and mass 100, with two parallel engines 30 units apart and
        /// one forward projector.
        /// </summary>
        public static GameObject CreateEnemy(Vector2 position)
        {
            Body bodyE1 = BodyFactory.Instance.CreateCircleBody(24,100);
            bodyE1.Position = position;
            bodyE1.LinearDragCoefficient = 21f;
            bodyE1.RotationalDragCoefficient = 2f;
            Geom geomE1 = GeomFactory.Instance.CreateCircleGeom(bodyE1, 24, 30);
            SetEnemyGeomCollisionCats(geomE1);
            GameSprite spriteE1 = new GameSprite(typeof(Enemy1), new Vector2(24, 24));

            GameObject Enemy1 = new GameObject(spriteE1, bodyE1, geomE1);

            //Thrust engines
            Enemy1.AddEngine(new Vector2(15, 0), Calculator.DegreesToRadians(180), new Engine(23000));
            Enemy1.AddEngine(new Vector2(-15, 0), Calculator.DegreesToRadians(180), new Engine(23000));

            // Each bullet is a Bullet2 whose categories and mask are Cat1 only, a bit that
            // SetEnemyGeomCollisionCats has removed from the enemy geoms; the TimeSpan here is 700
            // ms.
            Projector projectorE1 = new VelocityProjector( () => {
                Bullet b = Bullet.CreateBulletObject(typeof(Bullet2), 1f, 3500000);
                b.ObjectGeom.CollisionCategories = CollisionCategory.Cat1;
                b.ObjectGeom.CollidesWith = CollisionCategory.Cat1;
                return b;
            }, 900, new TimeSpan(0 /*days*/, 0 /*hours*/, 0 /*minutes*/, 0 /*seconds*/, 700));

            Enemy1.AddProjector(new Vector2(0, -28), 0f, projectorE1);

            return Enemy1;
        }

        /// <summary>
        /// A small, heavy, strongly damped circle (radius 12, mass 2000) with no projector: one
        /// engine sits at its centre and two at (0,-12) point in opposite directions, 270 and 90
        /// degrees.
        /// </summary>
        public static GameObject CreateEnemy3(Vector2 position)
        {
            Body bodyE3 = BodyFactory.Instance.CreateCircleBody(12, 2000);
            bodyE3.Position = position;
            bodyE3.LinearDragCoefficient = 2000f;
            bodyE3.RotationalDragCoefficient = 150000;
            Geom geomE3 = GeomFactory.Instance.CreateCircleGeom(bodyE3, 12, 12);
            SetEnemyGeomCollisionCats(geomE3);
            
            GameSprite spriteE3 = new GameSprite(typeof(Enemy3), new Vector2(12, 12));

            GameObject Enemy3 = new GameObject(spriteE3, bodyE3, geomE3);

            Enemy3.AddEngine(new Vector2(0, 0), Calculator.DegreesToRadians(180), new Engine(3000000));
            Enemy3.AddEngine(new Vector2(0, -12), Calculator.DegreesToRadians(270), new Engine(640000));
            Enemy3.AddEngine(new Vector2(0, -12), Calculator.DegreesToRadians(90), new Engine(640000));

            return Enemy3;
        }

        /// <summary>
        /// An enemy with a six-point outline; shadow only swaps the visual to Enemy2Shadow, and the
        /// physics, engines and guns stay the same.
        /// </summary>
        public static GameObject CreateEnemy2(Vector2 position, bool shadow)
        {
            Vertices verts3 = new Vertices();
            verts3.Add(new Vector2(16, 0));
            verts3.Add(new Vector2(32, 16));
            verts3.Add(new Vector2(32, 32));
            verts3.Add(new Vector2(16, 34));
            verts3.Add(new Vector2(0, 32));
            verts3.Add(new Vector2(0, 16));
            verts3.Add(new Vector2(16, 0));
            

            Body body3 = BodyFactory.Instance.CreatePolygonBody(verts3,200);
            body3.Position = position;
            body3.LinearDragCoefficient = 100f;
            body3.RotationalDragCoefficient = 1;
            GameSprite spriteE2;
            if (!shadow)
                spriteE2 = new GameSprite(typeof(Enemy2), verts3.GetCentroid());
            else
                spriteE2 = new GameSprite(typeof(Enemy2Shadow), verts3.GetCentroid());

            // As in CreateShip2, the edges are subdivided only after the centroid has been read.
            verts3.SubDivideEdges(1f);
            Geom geomE2 = GeomFactory.Instance.CreatePolygonGeom(body3, verts3, 0);
            SetEnemyGeomCollisionCats(geomE2);
            GameObject Enemy2 = new GameObject(spriteE2, body3, geomE2);

            // This engine is moving the ship to the left
            Enemy2.AddEngine(new Vector2(15, 16), Calculator.DegreesToRadians(180), new Engine(45000));

            // This engine is moving the ship to the right
            Enemy2.AddEngine(new Vector2(-15, 16), Calculator.DegreesToRadians(180), new Engine(45000));

            Projector projectorE2 = new  VelocityProjector(() =>
            {
                Bullet b = Bullet.CreateBulletObject(typeof(Bullet3), 1f, 250000);
                b.ObjectGeom.CollisionCategories = CollisionCategory.Cat1;
                b.ObjectGeom.CollidesWith = CollisionCategory.Cat1;

                return b;

            }, 1500, new TimeSpan( 0 /*days*/, 0 /*hours*/, 0 /*minutes*/, 0 /*seconds*/, 100));
            Enemy2.AddProjector(new Vector2(-15, -18), 0f, projectorE2);

            // The first projector is passed into this one's constructor and the variable is then
            // reused, so the guns at x = -15 and x = 15 are created linked, each firing a Bullet3
            // limited to Cat1.
            projectorE2 = new VelocityProjector(() =>
            {
                Bullet b = Bullet.CreateBulletObject(typeof(Bullet3), 1f, 250000);
                b.ObjectGeom.CollisionCategories = CollisionCategory.Cat1;
                b.ObjectGeom.CollidesWith = CollisionCategory.Cat1;

                return b;

            }, 1500, new TimeSpan(0 /*days*/, 0 /*hours*/, 0 /*minutes*/, 0 /*seconds*/, 100),projectorE2);
            Enemy2.AddProjector(new Vector2(15, -18), 0f, projectorE2);
    
            return Enemy2;
        }
        /// <summary>
        /// Spawns a small asteroid with a random third size argument from 15 to 40, drifting at up
        /// to 150 per axis and spinning at up to 2 in either direction.
        /// </summary>
        public static void AddBabyAsteroid(PhysicsSimulator simulator, GameManager manager, Vector2 relativePt, Color fill, Color outline)
        {
            Asteroid a = Asteroid.CreateAsteroid(simulator, 250, 25, Calculator.RandomNumber(15, 40), 0.1f, 0.1f);
            a.ObjectBody.Position = new Vector2(Calculator.RandomNumber(-3000, 3500) + relativePt.X, Calculator.RandomNumber(-3000, 3000) + relativePt.Y);
            a.ObjectBody.AngularVelocity = Calculator.RandomNumber(-2f, 2f);
            a.BulletCollision += Aster_Collision;
            a.ObjectBody.LinearVelocity = new Vector2(Calculator.RandomNumber(-150, 150), Calculator.RandomNumber(-150, 150));
            a.Tag = "asterbaby";
            // The asteroid is added before the placement loop below, which then moves it where it
            // stands.
            manager.AddObject(a);
            // && binds tighter than ||, so the loop redraws the position while the geom overlaps
            // something or the asteroid is within 200 of relativePt on both axes. With relativePt
            // at (0,0), a position of (150,-50) is redrawn, and (150,900) is kept if free. Redraws
            // use a wider Y range, -5000 to 5000.
            while (GameManager.Current.AreaOccupied(a.ObjectGeom) || Math.Abs(relativePt.X - a.ObjectBody.Position.X) < 200 && Math.Abs(relativePt.Y - a.ObjectBody.Position.Y) < 200)
            {
                a.ObjectBody.Position = new Vector2(Calculator.RandomNumber(-3000, 3500) + relativePt.X, Calculator.RandomNumber(-5000, 5000) + relativePt.Y);
            }
            // Colours are applied only after a free spot has been found.
            a.SetColors(fill, outline);
        }

        /// <summary>
        /// A large asteroid with mass 6000000, fixed size arguments 60 and 110, a fixed spin of 1.4
        /// and a random drift of up to 100 per axis.
        /// </summary>
        public static void AddBigAsteroid(PhysicsSimulator simulator, GameManager manager, Vector2 relativePt, Color fill, Color outline)
        {

            Asteroid a = Asteroid.CreateAsteroid(simulator, 6000000, 60, 110, 0.1f, 0.05f);
            a.ObjectBody.Position = new Vector2(Calculator.RandomNumber(-3000, 3500) + relativePt.X, Calculator.RandomNumber(-3000, 3000) + relativePt.Y);
            a.ObjectBody.AngularVelocity = 1.4f;
            a.ObjectBody.LinearVelocity = new Vector2(Calculator.RandomNumber(-100, 100), Calculator.RandomNumber(-100, 100));
            a.BulletCollision += Aster_Collision;
            a.Tag = "asterbig";
            manager.AddObject(a);
            // Same placement rule as for baby asteroids, but with a 400-unit box, so an offset of
            // (300,-350) is redrawn.
            while (GameManager.Current.AreaOccupied(a.ObjectGeom) || Math.Abs(relativePt.X - a.ObjectBody.Position.X) < 400 && Math.Abs(relativePt.Y - a.ObjectBody.Position.Y) < 400)
            {
                a.ObjectBody.Position = new Vector2(Calculator.RandomNumber(-3000, 3500) + relativePt.X, Calculator.RandomNumber(-5000, 5000) + relativePt.Y);
            }
            a.SetColors(fill, outline);
        }


        /// <summary>
        /// The sender must be an Asteroid, and an object tagged "Goodguy" must exist, because its
        /// position is read. Explosion2 is played with the Goodguy and asteroid positions passed as
        /// its two points.
        /// </summary>
        public static void Aster_Collision(object sender, EventArgs e)
        {
            Asteroid a = (Asteroid)sender;
            GameManager.Current.Sounds.PlaySound("Explosion2", GameManager.Current.FindByTag("Goodguy").ObjectBody.Position, a.ObjectBody.Position, 1000, 0.25f);
        }
    }



}
