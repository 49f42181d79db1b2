/*
 * A short-lived SimpleObject whose sprite fades out over its lifespan; a clone starts again with a
 * full lifespan.
 */
using System;

using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Mathematics;

using DraleTra.LightHouse.GameEngine;
using DraleTra.LightHouse.GameEngine.GameObjects;

namespace VectorSpace.Asteroids
{
    public class Particle : SimpleObject
    {
        public Particle(GameSprite sprite, Body body, TimeSpan ts) : base(sprite,body,ts){}

        public override void PostSimUpdate(TimeSpan ts)
        {


            // Opacity is the fraction of life left, so 250 ms remaining of 1000 gives 0.25, and
            // the value falls from 1 to 0.
            this.Sprite.Opacity = this.LifeSpan.RemainingLife.TotalMilliseconds / this.LifeSpan.StartingLife.TotalMilliseconds;
            
            base.PostSimUpdate(ts);
        }

        public override SimpleObject Clone()
        {
            // Passes StartingLife rather than the remaining life, so the clone restarts at full
            // opacity.
            return new Particle(this.Sprite.Clone(), BodyFactory.Instance.CreateBody(this.ObjectBody), this.LifeSpan.StartingLife);
        }
    }

}
