/*
 * Defines a projectile game object that pushes whatever it hits and then removes itself from the
 * game. The factory builds a gravity-free circular body and geometry with a sprite of the given
 * graphics type. The private constructor hooks the collision handler, so every bullet, clones
 * included, reacts to hits.
 */
using System;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Collisions;
using VectorSpace.Graphics;
using DraleTra.LightHouse.GameEngine.GameObjects;
using FarseerGames.FarseerPhysics.Factories;
using DraleTra.LightHouse.GameEngine;
using FarseerGames.FarseerPhysics.Mathematics;

namespace VectorSpace.Asteroids
{
    public class Bullet : GameObject
    {
        private float m_exlposiveForce;

        public float ExplosiveForce { get { return m_exlposiveForce; } }


        private Bullet(GameSprite sprite, Body body, Geom geom) : base(sprite, body, geom, new TimeSpan(0, 0, 0, 0, 500))
        {
            ObjectGeom.OnCollision += HandleCollision;
        }

        public static Bullet CreateBulletObject(float mass)
        {
            return CreateBulletObject(typeof(Bullet1), mass, 5e6f);
        }


        public static Bullet CreateBulletObject(Type bulletGraphicsType, float mass, float force)
        {
            Body b = BodyFactory.Instance.CreateCircleBody(4f, mass);
            b.IgnoreGravity = true;
            Geom g = GeomFactory.Instance.CreateCircleGeom(b, 4f, 5);
            GameSprite sprite = new GameSprite(bulletGraphicsType, new Vector2(3f, 3f));
            // The force is set through the initializer because the constructor has no parameter
            // for it; the one-argument overload uses 5e6.
            return new Bullet(sprite, b, g) { m_exlposiveForce = force };
        }



        public override GameObject Clone()
        {
            Bullet newBullet = CreateBulletObject(this.Sprite.GfxType, ObjectBody.Mass, this.m_exlposiveForce);
            // The factory leaves collision filtering at its defaults, so these three settings are
            // copied to keep clones hitting the same things as the original.
            newBullet.ObjectGeom.CollidesWith = this.ObjectGeom.CollidesWith;
            newBullet.ObjectGeom.CollisionGroup = this.ObjectGeom.CollisionGroup;
            newBullet.ObjectGeom.CollisionCategories = this.ObjectGeom.CollisionCategories;
            return newBullet;
        }


        public bool HandleCollision(Geom geomThis, Geom geomOther, ContactList contacts)
        {
            if (geomOther.Tag is Bullet)
                GameManager.Current.ParticleGenerators["explosionLO"].CreateInstance(ObjectBody.Position, ObjectBody.LinearVelocity/10f);
            // The push points along the bullet's direction of travel and acts at the first contact
            // point. Only bullet-on-bullet hits also spawn explosion particles, which move at a
            // tenth of this bullet's velocity.
            geomOther.Body.ApplyForceAtWorldPoint(Calculator.RadiansToVector(Calculator.VectorToRadians(ObjectBody.LinearVelocity)) * m_exlposiveForce, contacts[0].Position);
            GameManager.Current.RemoveObject(this);
            return true;
        }
    }
}
