using System.Windows;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Mathematics;
using DraleTra.LightHouse.GameEngine.GameObjects;
using DraleTra.LightHouse.GameEngine.Util;

namespace DraleTra.LightHouse.GameEngine.Cameras
{
	/// <summary>
	/// Supplies a focus point based on a <see cref="GameObject" />
	/// </summary>
	public class GameObjectFocus : IFocus
	{
		/// <summary>
		/// Marks the no-offset case; compared by value against Offset.
		/// </summary>
		private static Point ZERO = new Point(0, 0);

		private GameObject focusObject;
		private Point currentPosistion;

		/// <summary>
		/// Represents the distance between the camera center and the focused object
		/// </summary>
		public Point Offset;

		/// <summary>
		/// Creates a new object focus without offset
		/// </summary>
		/// <param name="gobj">object to focus on</param>
		public GameObjectFocus(GameObject gobj)
			: this(gobj, GameObjectFocus.ZERO)
		{
		}

		/// <summary>
		/// Creates a new object focus with an offset
		/// </summary>
		/// <param name="gobj">object to focus on</param>
		/// <param name="offset">distance from objects real position, the camera will use to position things</param>
		public GameObjectFocus(GameObject gobj, Point offset)
		{
			this.focusObject = gobj;
			this.Offset = offset;
			this.currentPosistion = new Point(0, 0);
		}

		/// <summary>
		/// Gets the current focus point of the object
		/// </summary>
		/// <returns>current focus point in world coordinates</returns>
		public Point GetFocus()
		{
			// With no object, the last computed position is returned, or (0, 0) if none was ever
			// computed.
			if (null != this.focusObject)
			{
				if (this.Offset == GameObjectFocus.ZERO)
				{
					this.currentPosistion = this.focusObject.ObjectBody.Position.ToPoint();
				}
				else
				{
					Point bodyPoint = this.focusObject.ObjectBody.Position.ToPoint();
					// The offset is subtracted; e.g. body (100, 50) with offset (10, 20) gives
					// focus (90, 30).
					this.currentPosistion.X = bodyPoint.X - this.Offset.X;
					this.currentPosistion.Y = bodyPoint.Y - this.Offset.Y;
				}
			}

			return this.currentPosistion;
		}
	}
}
