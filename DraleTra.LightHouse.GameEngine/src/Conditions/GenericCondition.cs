namespace DraleTra.LightHouse.GameEngine.Conditions
{
	/// <summary>
	/// Condition that is checked by a custom method
	/// </summary>
    public class GenericCondition : Condition
    {
		#region Delegates
		/// <summary>
		/// method to check if the custom condition is true
		/// </summary>
		/// <returns>true if condition is met</returns>
		public delegate bool CheckDelegate();
		#endregion Delegates

		#region Member Variables
		private CheckDelegate checker;
		#endregion Member Variables

		/// <summary>
		/// Creates a new condition based on the provided check delegate
		/// </summary>
		/// <param name="checker">method that checks the condition</param>
		public GenericCondition(CheckDelegate checker)
		{
			this.checker = checker;
		}

		/// <summary>
		/// Checks if the condition has been met
		/// </summary>
		public override void CheckCondition()
		{
			// Called on every check; once met and kept, the event is raised again on each later
			// check that passes.
			if (this.checker())
			{
				this.OnConditionMet();
			}
		}
    }
}
