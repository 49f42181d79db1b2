using System;
using FarseerGames.FarseerPhysics.Mathematics;

namespace DraleTra.LightHouse.GameEngine.GameObjects.Projectors
{
	/// <summary>
	/// Projector that fires projectiles with a fixed initial velocity
	/// </summary>
    public class VelocityProjector : Projector
    {
		private Vector2 initialVelocity;

		/// <summary>
		/// Create a new projector with a minimum delay of 100ms between each shot
		/// </summary>
		/// <param name="creator">method for generating a new projectile</param>
		/// <param name="initialVelocity">starting velocity of all projectiles</param>
		public VelocityProjector(ProjectileCreator creator, float initialVelocity)
			: this(creator, initialVelocity, new TimeSpan(0, 0, 0, 0, 100), null)
		{
		}

		/// <summary>
		/// Create a new projector
		/// </summary>
		/// <param name="creator">method for generating a new projectile</param>
		/// <param name="initialVelocity">starting velocity of all projectiles</param>
		/// <param name="minFiringInterval">the minimum time between each shot</param>
		public VelocityProjector(ProjectileCreator creator, float initialVelocity, TimeSpan minFiringInterval)
			: this(creator, initialVelocity, minFiringInterval, null)
        {
        }
		/// <summary>
		/// Create a new projector linked to a master projector
		/// </summary>
		/// <param name="creator">method for generating a new projectile</param>
		/// <param name="initialVelocity">starting velocity of all projectiles</param>
		/// <param name="minFiringInterval">the minimum time between each shot</param>
		/// <param name="masterProjector">projector to link this projector with</param>
		public VelocityProjector(ProjectileCreator creator, float initialVelocity, TimeSpan minFiringInterval, Projector masterProjector)
			: base(creator, minFiringInterval, masterProjector)
        {
			// The speed is stored negated on Y, so a positive value sends projectiles toward
			// negative Y. E.g. 200 becomes (0, -200).
			this.initialVelocity = new Vector2(0, initialVelocity * -1);
        }

		/// <summary>
		/// Creates a new VelocityProjector that is linked to a master projector
		/// </summary>
		/// <param name="creator">method for generating a new projectile</param>
		/// <param name="initialVelocity">starting velocity of all projectiles</param>
		/// <param name="projectileDelays">the collection of excepted firing intervals to track</param>
		/// <param name="masterProjector">projector to link this projector with</param>
		public VelocityProjector(ProjectileCreator creator, float initialVelocity, ProjectileBufferCollection projectileDelays, Projector masterProjector)
			: base(creator, projectileDelays, masterProjector)
		{
			this.initialVelocity = new Vector2(0, initialVelocity * -1);
		}

		/// <summary>
		/// the initial velocity of all projectiles
		/// </summary>
		public float InitialVelocity
		{
			get
			{
				// Undoes the constructor's negation so callers get back the value they passed.
				return this.initialVelocity.Y * -1;
			}
		}

		/// <summary>
		/// Handles events and performs updates for this projector before the physics simulation has executed.
		/// </summary>
		/// <param name="elapsed">the amount of time elapsed since the last update call.</param>
		public override void PreSimUpdate(TimeSpan elapsed)
		{
			base.PreSimUpdate(elapsed);

			// ShouldFire holds for a single update, so this creates at most one projectile per
			// state change.
			if (this.State == ProjectorState.ShouldFire)
            {
				GameObject temp = this.CreateProjectile();
				// The velocity is written after the creator returns, overriding any velocity the
				// creator set.
				temp.ObjectBody.LinearVelocity = this.initialVelocity;

				this.FireProjectile(temp);
            }
		}

		/// <summary>
		/// Creates a new Projector that is the exact as this one.
		/// </summary>
		public override Projector Clone()
		{
			// The clone gets copies of the buffers, so it keeps its own timers, and the same master.
			return new VelocityProjector(this.Creator, this.InitialVelocity, this.ProjectileBuffers.Clone(), this.MasterProjector){PreDelay = this.PreDelay};
		}
	}
}
