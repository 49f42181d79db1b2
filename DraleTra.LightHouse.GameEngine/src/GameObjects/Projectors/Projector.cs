using System;

namespace DraleTra.LightHouse.GameEngine.GameObjects.Projectors
{
	/// <summary>
	/// Base class for objects that fire projectiles into the game
	/// </summary>
	public abstract class Projector : IDisposable
	{
		#region Delegates
		/// <summary>
		/// Method used by projectors to create a new projectile
		/// </summary>
		/// <returns>newly created projectile</returns>
		public delegate GameObject ProjectileCreator();
		#endregion Delegates

		#region Member Variables
		private bool firing;
		private TimeSpan currentDelay;
		#endregion Member Variables

		#region Events
		/// <summary>
		/// Occurs when a projectile is fired
		/// </summary>
		public event EventHandler<GameObjectEventArgs> ProjectileFired;
		/// <summary>
		/// Occurs when the state of the projector changes
		/// </summary>
		public event EventHandler<EventArgs> StateChanged;
		#endregion Events

		#region Public Member Variables
		/// <summary>
		/// Amount of time between the firing condition being true and projector actually firing
		/// </summary>
		public TimeSpan PreDelay;
		#endregion Public Member Variables

		#region Constructors
		/// <summary>
		/// Create a new projector
		/// </summary>
		/// <param name="creator">method used to create projectiles</param>
		/// <param name="minFiringInterval">the minimum time between fires</param>
		public Projector(ProjectileCreator creator, TimeSpan minFiringInterval)
			: this(creator)
		{
			this.AddProjectileDelay(new ProjectileBuffer(1, minFiringInterval));
			this.MasterProjector = null;
		}

		/// <summary>
		/// Create a new projector linked to a master projector
		/// </summary>
		/// <param name="creator">method used to create projectiles</param>
		/// <param name="minFiringInterval">the minimum time between fires</param>
		/// <param name="masterProjector">projector to link this projector with</param>
		public Projector(ProjectileCreator creator, TimeSpan minFiringInterval, Projector masterProjector)
			: this(creator)
		{
			this.AddProjectileDelay(new ProjectileBuffer(1, minFiringInterval));
			this.MasterProjector = masterProjector;
		}

		/// <summary>
		/// Create a new projector linked to a master projector with unique projectile delays
		/// </summary>
		/// <param name="creator">method used to create projectiles</param>
		/// <param name="projectileDelays"><see cref="ProjectileBufferCollection"/> that represents the firing intervals</param>
		/// <param name="masterProjector">projector to link this projector with</param>
		public Projector(ProjectileCreator creator, ProjectileBufferCollection projectileDelays, Projector masterProjector)
			: this(creator)
		{
			this.ProjectileBuffers.AddRange(projectileDelays);
			this.MasterProjector = masterProjector;
		}

		/// <summary>
		/// Shared setup for every public constructor; each caller then fills the buffer collection
		/// and sets the master.
		/// </summary>
		private Projector(ProjectileCreator creator)
		{
			this.Creator = creator;
			this.firing = false;
			this.ProjectileBuffers = new ProjectileBufferCollection();
			this.PreDelay = TimeSpan.Zero;

			// A new projector always starts Resting, so it cannot fire before its first update.
			this.State = ProjectorState.Resting;
		}
		#endregion Constructors

		#region Properties

		/// <summary>
		/// The current state of this projector
		/// </summary>
		public ProjectorState State { get; private set; }

		/// <summary>
		/// If this projector is ready to fire
		/// </summary>
		public bool Firing
		{
			// When linked, the master's flag is the only source of truth; the local field is
			// ignored.
			get
			{
				if (null == this.MasterProjector)
				{
					return this.firing;
				}
				else
				{
					return this.MasterProjector.Firing;
				}
			}
			// Setting Firing on a linked projector changes the master, and so every projector
			// linked to it.
			set
			{
				if (null == this.MasterProjector)
				{
					this.firing = value;
				}
				else
				{
					this.MasterProjector.Firing = value;
				}
			}
		}

		/// <summary>
		/// The collection of ranged delays for the shots.
		/// </summary>
		public ProjectileBufferCollection ProjectileBuffers { get; private set; }

		/// <summary>
		/// the project which controls the firing state
		/// if null, this projector is its own master projector
		/// </summary>
		public Projector MasterProjector { get; private set; }

		/// <summary>
		/// The minimum firing interval of the main shot (shot index = 0)
		/// </summary>
		public TimeSpan MinFiringInterval
		{
			// Assumes at least one buffer exists; a projector built from an empty collection
			// throws here.
			get { return this.ProjectileBuffers[0].MinFiringInterval; }
			set { this.ProjectileBuffers[0].MinFiringInterval = value; }
		}

		/// <summary>
		/// Gets the method used to generate new projectiles
		/// </summary>
		public ProjectileCreator Creator { get; private set; }
		#endregion Properties

		#region Utility Methods

		/// <summary>
		/// Sends a just created projectile into space and signal the ProjectileFired event
		/// </summary>
		/// <param name="firedProjectile">the projectile to fire into space</param>
		protected void FireProjectile(GameObject firedProjectile)
		{
			// The projectile enters the game before the buffers restart their intervals and before
			// listeners are told.
			GameManager.Current.AddObject(firedProjectile);
			this.ProjectileBuffers.ProjectileFired();
			if (null != this.ProjectileFired)
			{
				this.ProjectileFired(this, new GameObjectEventArgs(firedProjectile));
			}
		}

		/// <summary>
		/// Moves Resting to PreFire or ShouldFire, PreFire to ShouldFire. Every other state,
		/// ShouldFire included, falls back to Resting on the next update, so ShouldFire lasts one
		/// update only.
		/// </summary>
		private void UpdateState(TimeSpan elapsed)
		{
			ProjectorState stateNow = ProjectorState.Resting;
			switch (this.State)
			{
				case ProjectorState.Resting:
					// Fires only when every buffer's interval has passed, not just the main one.
					if (this.Firing && this.ProjectileBuffers.AllIntervalsPassed())
					{
						if (this.PreDelay == TimeSpan.Zero)
						{
							stateNow = ProjectorState.ShouldFire;
						}
						else
						{
							stateNow = ProjectorState.PreFire;
							// The countdown starts from PreDelay each time; e.g. PreDelay 300ms
							// with 100ms updates reaches ShouldFire on the third PreFire update.
							this.currentDelay = this.PreDelay;
						}
					}
					break;
				case ProjectorState.PreFire:
					// An overshoot is not carried over; any remaining negative delay is dropped
					// when the state leaves PreFire.
					this.currentDelay -= elapsed;
					if (this.currentDelay <= TimeSpan.Zero)
					{
						stateNow = ProjectorState.ShouldFire;
					}
					else
					{
						stateNow = ProjectorState.PreFire;
					}
					break;
			}

			// StateChanged is raised only on an actual transition, not on every update.
			if (stateNow != this.State)
			{
				this.State = stateNow;
				if (null != this.StateChanged)
				{
					this.StateChanged(this, EventArgs.Empty);
				}
			}
		}

		#endregion Utility Methods

		#region Virtual Methods

		/// <summary>
		/// Handles events and performs updates for this projector before the physics simulation has executed.
		/// </summary>
		/// <param name="elapsed">the amount of time elapsed since the last update call.</param>
		public virtual void PreSimUpdate(TimeSpan elapsed)
		{
			// Buffers advance before the state check, so an interval ending this update can allow
			// firing in the same update.
			this.ProjectileBuffers.Update(elapsed);
			this.UpdateState(elapsed);
		}
		#endregion Virtual Methods

		#region Abstract Methods
		/// <summary>
		/// Creates a new Projector that is the exact as this one.
		/// </summary>
		public abstract Projector Clone();

		/// <summary>
		/// Creates a projectile using the provided creator
		/// </summary>
		/// <returns>new projectile</returns>
		protected GameObject CreateProjectile()
		{
			return this.Creator();
		}

		#endregion Abstract Methods

		#region Public Methods

		/// <summary>
		/// add a new timed delay buffer
		/// </summary>
		/// <param name="projectileDelay">the delay to add to the shot's timers</param>
		public void AddProjectileDelay(ProjectileBuffer projectileDelay)
		{
			this.ProjectileBuffers.Add(projectileDelay);
		}

		#endregion Public Methods

		#region Dispose Methods

		/// <summary>
		/// Releases event handlers and references held by this projector
		/// </summary>
		public void Dispose()
		{
			// Clearing the events drops every subscriber; the projector cannot be reused after
			// this.
			this.ProjectileFired = null;
			this.StateChanged = null;
			this.Creator = null;
			this.MasterProjector = null;
			this.ProjectileBuffers.Clear();
		}

		#endregion Dispose Methods
	}
}
