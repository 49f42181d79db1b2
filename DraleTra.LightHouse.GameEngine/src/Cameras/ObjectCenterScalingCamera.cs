using System;
using System.Linq;
using System.Windows;
using DraleTra.LightHouse.GameEngine.GameObjects;
using DraleTra.LightHouse.GameEngine.Util;

namespace DraleTra.LightHouse.GameEngine.Cameras
{
	/// <summary>
	/// camera which focuses on a targeted object and adjusts its zoom on the
	/// object based on the object's current rate of speed.
	/// </summary>
	public class ObjectCenterScalingCamera : BaseCamera
	{
		#region Public Member Variables
		/// <summary>
		/// Object to be focused and scaled around
		/// </summary>
		public GameObject FocusObject;
		/// <summary>
		/// Maximum amount the camera can be zoomed or unzoomed per second
		/// </summary>
		public double MaxScaleChangePerSec;
		/// <summary>
		/// distance the focus object must travel to be 
		/// considered optimal zoom (taken into account with
		/// the base scale).
		/// </summary>
		public double ScaleDistanceFactor;
		/// <summary>
		/// base scale to be factored in
		/// </summary>
		public double BaseScale;
		/// <summary>
		/// minimum allowable scale (resulting factor w/ BaseScale)
		/// </summary>
		public double MinScale;
		#endregion Public Member Variables

		#region Contructors
		/// <summary>
		/// Creates a new camera which focuses and scales relative
		/// to the specified focusObject.
		/// </summary>
		public ObjectCenterScalingCamera()
			: this(null)
		{
		}

		/// <summary>
		/// Creates a new camera which focuses and scales relative 
		/// to the specified focusObject.
		/// </summary>
		/// <param name="focusObject">Object to be focused and scaled around.</param>
		public ObjectCenterScalingCamera(GameObject focusObject)
		{
			this.FocusObject = focusObject;
			this.AutoScalePosistion = true; // ensures camera keeps focus at center of viewer
			this.MaxScaleChangePerSec = .1; // max scale change per second
			this.ScaleDistanceFactor = 1000; // distance object must travel per sec to be considered max speed
			this.MinScale = .5;
			this.BaseScale = .5;
		}
		#endregion Contructors

		#region Overrides
		/// <summary>
		/// Centers the camera on the focus object and adjusts the scale based on its speed
		/// </summary>
		/// <param name="elapsed">the amount of time elapsed since the last update call.</param>
		public override void Update(TimeSpan elapsed)
		{
			// The camera is left as it is while the object is not in the game, null included.
			if (GameManager.Current.Objects.Contains(this.FocusObject))
			{
				Point center = this.GetCameraCenter();
				// The speed is capped at ScaleDistanceFactor but divided by 1600, and the factor
				// is kept at MinScale or above; with the defaults the scale runs from 0.5 at rest
				// down to 0.5 * 0.5 = 0.25.
				double scale = Math.Max(this.MinScale, 1 - (Math.Min(this.ScaleDistanceFactor, this.FocusObject.ObjectBody.LinearVelocity.Length()) / 1600)) * this.BaseScale;

				double scaleDiff = scale - this.Scale;
				double maxScaleChange = this.MaxScaleChangePerSec * elapsed.TotalSeconds;

				// Limits the change per update; e.g. 0.1/s over 0.5s moves the scale by at most
				// 0.05 toward the target.
				if (Math.Abs(scaleDiff) > maxScaleChange)
				{
					scale = this.Scale + (maxScaleChange * (scaleDiff > 0 ? 1 : -1));
				}

				this.Scale = scale;

				// Focuses on the body's position. Scaling around that point is left to the base
				// camera through AutoScalePosistion.
				this.BasePosistion = new Point(center.X - this.FocusObject.ObjectBody.Position.X,
											   center.Y - this.FocusObject.ObjectBody.Position.Y);
			}
			base.Update(elapsed);
		}
		#endregion Overrides
	}
}
