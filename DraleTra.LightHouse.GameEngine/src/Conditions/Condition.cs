using System;

namespace DraleTra.LightHouse.GameEngine.Conditions
{
	/// <summary>
	/// Base class for game conditions that signal when they are met
	/// </summary>
	public abstract class Condition : IDisposable
	{
		#region Events
		/// <summary>
		/// Occurs when the condition is met
		/// </summary>
		public event EventHandler ConditionMet;
		#endregion Events

		#region Public Member Variables
		/// <summary>
		/// If the condition is removed from the game once it has been met
		/// </summary>
		public bool RemoveWhenMet;
		#endregion Public Member Variables

		#region Constructors
		/// <summary>
		/// Creates a new condition that is removed when met
		/// </summary>
		public Condition()
		{
			this.RemoveWhenMet = true;
		}
		#endregion Constructors

		#region Virtual Methods
		/// <summary>
		/// Signals the ConditionMet event
		/// </summary>
		protected void OnConditionMet()
		{
			// Removal happens only when someone is subscribed; a condition with no handlers stays
			// in the game even when met.
			if (null != this.ConditionMet)
			{
				this.ConditionMet(this, EventArgs.Empty);
				if (this.RemoveWhenMet)
				{
					// Removes itself from the game's condition list while inside its own check, so
					// callers walking that list may see it change.
					GameManager.Current.Conditions.Remove(this);
				}
			}
		}
		#endregion Virtual Methods

		#region Abstract Methods
		/// <summary>
		/// Checks if the condition has been met
		/// </summary>
		public abstract void CheckCondition();
		#endregion Abstract Methods
		#region IDisposable Members

		/// <summary>
		/// Releases all event handlers
		/// </summary>
		public void Dispose()
		{
			this.ConditionMet = null;
		}

		#endregion
	}
}
