using System;

namespace DraleTra.LightHouse.GameEngine.GameObjects
{
	/// <summary>
	/// Event arguments used for passing information about GameObjects as they progres through the game
	/// </summary>
    public class GameObjectEventArgs : EventArgs
    {
		/// <summary>
		/// Create new game event arguments
		/// </summary>
		/// <param name="gobj">game object for the event arguments</param>
		public GameObjectEventArgs(GameObject gobj)
		{
			// Holds the object that the event concerns.
			this.GameObj = gobj;
		}

		/// <summary>
		/// The game object represented by these arguments
		/// </summary>
		public GameObject GameObj { get; private set; }
    }
}
