using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using FarseerGames.FarseerPhysics;
using DraleTra.LightHouse.GameEngine.GameObjects;

namespace DraleTra.LightHouse.GameEngine.Cameras
{
	/// <summary>
	/// Scales and positions the camera so every tracked object's bounding box fits in the view.
	/// </summary>
	public class MultipleObjectsScalingCamera : BaseCamera
	{
		#region Member Variables
		private List<GameObject> trackedObjects;
		#endregion Member Variables

		#region Constructors
		/// <summary>
		/// Creates a new camera which scales based on the positions of tracked objects.
		/// </summary>
		public MultipleObjectsScalingCamera()
		{
			this.trackedObjects = new List<GameObject>();
		}
		#endregion Constructors

		#region Methods
		/// <summary>
		/// Adds an object to be tracked
		/// </summary>
		/// <param name="trackedObject">the object to track</param>
		public void AddTrackedObject(GameObject trackedObject)
		{
			this.trackedObjects.Add(trackedObject);
			// Objects removed from the game stop being tracked on their own.
			trackedObject.Removed += (trackedObject_Removed);
		}

		private void trackedObject_Removed(object sender, EventArgs e)
		{
			this.RemoveTrackedObject((GameObject)sender);
		}

		/// <summary>
		/// removes an object from being tracked
		/// </summary>
		/// <param name="trackedObject">the object to remove</param>
		public void RemoveTrackedObject(GameObject trackedObject)
		{
			trackedObject.Removed -= (trackedObject_Removed);
			this.trackedObjects.Remove(trackedObject);
		}
		#endregion Methods

		#region Base Implementation
		/// <summary>
		/// Scales and positions the camera so all tracked objects are in view
		/// </summary>
		/// <param name="elapsed">the amount of time elapsed since the last update call.</param>
		public override void Update(TimeSpan elapsed)
		{
			// With nothing tracked, the bounds stay at the origin and the view frames a 200 by 200
			// area around it.
			float minX = 0;
			float minY = 0;
			float maxX = 0;
			float maxY = 0;
			float tempMinX;
			float tempMinY;
			float tempMaxX;
			float tempMaxY;

			if (this.trackedObjects.Count > 0)
			{
				GetAABBsInSpace(this.trackedObjects[0], out minX, out minY, out maxX, out maxY);

				for (int i = 1; i < this.trackedObjects.Count; i++)
				{
					GetAABBsInSpace(this.trackedObjects[i], out tempMinX, out tempMinY, out tempMaxX, out tempMaxY);
					if (tempMinX < minX)
					{
						minX = tempMinX;
					}
					if (tempMinY < minY)
					{
						minY = tempMinY;
					}
					if (tempMaxX > maxX)
					{
						maxX = tempMaxX;
					}
					if (tempMaxY > maxY)
					{
						maxY = tempMaxY;
					}
				}
			}

			GameManager mgr = GameManager.Current;

			// Adds a 100-unit margin on every side of the combined bounds.
			minX -= 100;
			minY -= 100;
			maxX += 100;
			maxY += 100;

			double height = maxY - minY;
			double width = maxX - minX;

			// The smaller ratio is used so both axes fit.
			double heightRatio = (mgr.ViewCanvas.Height / height);
			double widthRatio = (mgr.ViewCanvas.Width / width);
			this.Scale = Math.Min(widthRatio, heightRatio);

			// Puts minX at the left edge and centers the spare width; e.g. view width 800, width
			// 400 and scale 1 give (2-1)*400/2 = 200.
			double basex = (minX * this.Scale) * -1 + ((widthRatio - this.Scale) * width) / 2;
			double basey = (minY * this.Scale) * -1 + ((heightRatio - this.Scale) * height) / 2;

			this.BasePosistion = new Point(basex, basey);

			base.Update(elapsed);
		}

		private void GetAABBsInSpace(GameObject gobj, out float minX, out float minY, out float maxX, out float maxY)
		{
			minX = gobj.ObjectGeom.AABB.Min.X;
			minY = gobj.ObjectGeom.AABB.Min.Y;
			maxX = gobj.ObjectGeom.AABB.Max.X;
			maxY = gobj.ObjectGeom.AABB.Max.Y;
		}
		#endregion Base Implementation
	}
}
