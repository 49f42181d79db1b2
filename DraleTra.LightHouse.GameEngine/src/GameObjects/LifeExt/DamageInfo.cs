using System;

namespace DraleTra.LightHouse.GameEngine.GameObjects.LifeExt
{
	/// <summary>
	/// Object that describes damage information about a <see cref="GameObject" /> when it collides with something
	/// </summary>
	public class DamageInfo : IDisposable
	{
		/// <summary>
		/// Flat damage amount caused by the object this is attached to
		/// </summary>
		public double Damage;

		/// <summary>
		/// fires when this object causes damage
		/// </summary>
		public event EventHandler<DamageEventArgs> DamageCaused;

		internal void Copy(DamageInfo copy)
		{
			// Only the amount is copied; DamageCaused subscribers stay with the original.
			this.Damage = copy.Damage;
		}

		/// <summary>
		/// Raises DamageCaused to every current subscriber.
		/// </summary>
		internal void OnDamageCaused(DamageEventArgs e)
		{
			if (null != this.DamageCaused)
			{
				this.DamageCaused(this, e);
			}
		}

		#region IDisposable Members

		/// <summary>
		/// Drops every DamageCaused subscriber.
		/// </summary>
		public void Dispose()
		{
			this.DamageCaused = null;
		}

		#endregion
	}

	/// <summary>
	/// Event arguments that describe a damage event to a <see cref="GameObject" />
	/// </summary>
	public class DamageEventArgs : EventArgs
	{
		/// <summary>
		/// amount of damage caused by the source object
		/// </summary>
		public double DamageAmount { get; private set; }

		/// <summary>
		/// object that caused the damage
		/// </summary>
		public GameObject SourceObject { get; private set; }

		/// <summary>
		/// object that was damaged
		/// </summary>
		public GameObject DamagedObject { get; private set; }

		/// <summary>
		/// Create a new class based on given damage information
		/// </summary>
		/// <param name="damageAmount">amount of damage caused</param>
		/// <param name="source">object that caused the damage</param>
		/// <param name="damaged">object that was damaged</param>
		public DamageEventArgs(double damageAmount, GameObject source, GameObject damaged)
		{
			this.DamageAmount = damageAmount;
			this.SourceObject = source;
			this.DamagedObject = damaged;
		}
	}
}
