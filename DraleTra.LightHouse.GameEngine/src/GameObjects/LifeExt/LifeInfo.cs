using System;

namespace DraleTra.LightHouse.GameEngine.GameObjects.LifeExt
{
	/// <summary>
	/// Data that stores information about the life of a <see cref="GameObject" />
	/// </summary>
	public class LifeInfo : IDisposable
	{
		#region Events
		/// <summary>
		/// fires when this object takes damage
		/// </summary>
		public event EventHandler<DamageEventArgs> Damaged;

		/// <summary>
		/// fires when the object this is attached to is destroyed
		/// </summary>
		public event EventHandler<DamageEventArgs> Destroyed;
		#endregion Events

		#region Public Member Variables
		/// <summary>
		/// Starting health of this object
		/// </summary>
		public double InitialHealth;

		/// <summary>
		/// Current health of the object
		/// </summary>
		public double CurrentHealth;

		/// <summary>
		/// amount the object heals per second
		/// </summary>
		public double HealRate;
		#endregion Public Member Variables

		#region Constructors
		/// <summary>
		/// creates a new object with 1.0 initial health and no healing
		/// </summary>
		public LifeInfo()
		{
			this.InitialHealth = 1.0;
			this.CurrentHealth = 1.0;
			this.HealRate = 0;
		}
		#endregion Constructors

		#region Properties
		/// <summary>
		/// gets if the object has 0 health
		/// </summary>
		public bool IsDestroyed
		{
			get
			{
				// Only exactly zero counts as destroyed. Damage below zero stays negative until
				// OnDestroyed sets it to 0.
				return this.CurrentHealth == 0;
			}
		}

		/// <summary>
		///  the current health as a percent of the initial amount
		/// </summary>
		public double HealthPercent
		{
			get
			{
				// InitialHealth of 0 gives NaN or infinity.
				return this.CurrentHealth / this.InitialHealth;
			}
		}
		#endregion Properties

		#region Internal Methods
		/// <summary>
		/// copies from the object
		/// </summary>
		/// <param name="copy"></param>
		internal void Copy(LifeInfo copy)
		{
			this.InitialHealth = copy.InitialHealth;
			this.CurrentHealth = copy.CurrentHealth;
			this.HealRate = copy.HealRate;
		}

		/// <summary>
		/// applies healing to the current object
		/// </summary>
		/// <param name="seconds"></param>
		internal void HealUpdate(double seconds)
		{
			if (this.HealRate > 0 && !this.IsDestroyed)
			{
				// Healing is capped at InitialHealth; e.g. 0.9 health, rate 0.5, 0.4s gives
				// min(1.0, 1.1) = 1.0.
				this.CurrentHealth = Math.Min(this.InitialHealth, this.CurrentHealth + (this.HealRate * seconds));
			}
		}

		/// <summary>
		/// applies damage to this object and may fire a damaged or destroyed event
		/// </summary>
		internal void OnDamaged(DamageEventArgs e)
		{
			// Damage is subtracted before Damaged is raised, so handlers see the new health.
			this.CurrentHealth -= e.DamageAmount;

			if (null != this.Damaged)
			{
				this.Damaged(this, e);
			}

			// Destroyed is raised every time damage leaves health at or below zero, even if
			// already destroyed.
			if (this.CurrentHealth <= 0)
			{
				this.OnDestroyed(e);
			}
		}

		internal void OnDestroyed(GameObject destroyed)
		{
			// Destruction with no damage: amount 0 and no source.
			this.OnDestroyed(new DamageEventArgs(0, null, destroyed));
		}

		internal void OnDestroyed(DamageEventArgs e)
		{
			this.CurrentHealth = 0;

			if (null != this.Destroyed)
			{
				this.Destroyed(this, e);
			}
		}
		#endregion Internal Methods

		#region IDisposable Members

		/// <summary>
		/// Releases all event handlers
		/// </summary>
		public void Dispose()
		{
			this.Damaged = null;
			this.Destroyed = null;
		}

		#endregion
	}
}
