/*
 * Spawns particles by cloning a template SimpleObject. The template is either passed in or built
 * from a lifespan, a sprite and a mass on a circle body of radius 1. Each clone is placed at a
 * center with a velocity and then added to the current GameManager.
 */
using FarseerGames.FarseerPhysics.Mathematics;
using DraleTra.LightHouse.GameEngine.GameObjects;
using FarseerGames.FarseerPhysics.Factories;

namespace DraleTra.LightHouse.GameEngine.Effects
{
    public class ParticleGenerator
    {
        private SimpleObject sobjBase;

        public ParticleGenerator(SimpleObject sobj)
        {
            sobjBase = sobj;
        }

        public ParticleGenerator(LifeSpan lifeSpan, GameSprite sprite, float mass)
        {
            var body = BodyFactory.Instance.CreateCircleBody(1, mass);
            sobjBase = new SimpleObject(sprite, body, lifeSpan);
        }

        public virtual void CreateInstance(Vector2 center, Vector2 linearVelocity)
        {
            GameManager.Current.AddObject(CreateParticleInstance(center, linearVelocity));
        }

        /// <summary>
        /// Position and velocity are set on the object returned by Clone, not on sobjBase.
        /// </summary>
        protected SimpleObject CreateParticleInstance(Vector2 center, Vector2 linearVelocity)
        {
            var clone = sobjBase.Clone();
            clone.ObjectBody.Position = center;
            clone.ObjectBody.LinearVelocity = linearVelocity;
            return clone;
        }
    }
}
