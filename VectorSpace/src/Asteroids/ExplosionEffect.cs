/*
 * Emits an explosion as a burst of physics particles. The factory builds one template particle, a
 * colored sprite at z-index 5000 with a small circular body, and stores the burst size.
 * CreateInstance copies that template the stored number of times around a center point, giving
 * each copy a randomized position and velocity and adding it to the current game manager.
 */
using System;
using DraleTra.LightHouse.GameEngine.Effects;
using DraleTra.LightHouse.GameEngine.GameObjects;
using FarseerGames.FarseerPhysics.Factories;
using System.Windows;
using System.Windows.Controls;
using DraleTra.LightHouse.GameEngine;
using System.Windows.Media;
using FarseerGames.FarseerPhysics.Mathematics;

namespace VectorSpace.Asteroids
{
	public class ExplosionEffect : ParticleGenerator
	{
        private int m_particleCount;

		private ExplosionEffect(SimpleObject sobj) : base(sobj)
		{
		}
        
        public static ExplosionEffect CreateExplosionEffect(Color color)
        {
            // Defaults to eight particles per burst.
            return CreateExplosionEffect(color, 8);
        }

        public static ExplosionEffect CreateExplosionEffect(Color color, int particleCount)
        {
            GameSprite sprite = ParticleSprite.CreateParticleSprite(color , 1);
            sprite.GfxElement.SetValue(Canvas.ZIndexProperty, 5000);
            TimeSpan ts = new TimeSpan(0, 0, 0, 0, 5000);
            Particle particle = new Particle(sprite, BodyFactory.Instance.CreateCircleBody(1f, 0.75f), ts);

            ExplosionEffect effect = new ExplosionEffect(particle);
            effect.m_particleCount = particleCount;
            return effect;
        }

		public override void CreateInstance(FarseerGames.FarseerPhysics.Mathematics.Vector2 center, FarseerGames.FarseerPhysics.Mathematics.Vector2 linearVelocity)
		{			
			Vector2 offset = new Vector2(0, 10);
			
			for (int i = 0; i < m_particleCount; i++)
			{				
				// The same offset is rotated again on each pass, so the angles accumulate, but its
				// length stays 10, placing every particle 5 to 10 units from the center.
				Calculator.RotateVector(ref offset, Calculator.RandomNumber(0, Calculator.TwoPi));
				Vector2 position = offset * Calculator.RandomNumber(0.5f, 1);
				position = position + center;
				
				// Each axis is scaled independently, so (10, 0) with factors 2 and 1 becomes (20,
				// 0); a length-50 push in a random direction is then added.
				Vector2 vel = new Vector2(linearVelocity.X * Calculator.RandomNumber(0.75f, 3f), linearVelocity.Y * Calculator.RandomNumber(0.75f, 3f));
				Vector2 mvel = new Vector2(0,50);
                Calculator.RotateVector(ref mvel, Calculator.RandomNumber(0, Calculator.TwoPi));
				vel += mvel;
				SimpleObject instance = CreateParticleInstance(position, vel);
				GameManager.Current.AddObject(instance);
			}
		}
	}
}
