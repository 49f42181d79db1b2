using System;
using System.Collections.Generic;
using System.Windows;
using FarseerGames.FarseerPhysics.Mathematics;
using DraleTra.LightHouse.GameEngine.Util;

namespace DraleTra.LightHouse.GameEngine.Cameras
{
	/// <summary>
	/// Plays a sequence of camera moves, returning to the previous pose once complete
	/// </summary>
	public class SequenceCamera : BaseCamera
	{
		#region Events
		/// <summary>
		/// Occurs when the sequence is complete and the camera returns
		/// to the previous pose.
		/// </summary>
		public event EventHandler SequenceComplete;
		#endregion Events

		#region Member Variables
		private int nextSequenceIndex;
		private SequenceItem currentSequenceItem;
		#endregion Member Variables

		#region Public Member Variables
		/// <summary>
		/// Maximum allowable velocity to move the camera from one position to the next.
		/// </summary>
		public double MaxCameraVelocity;
		/// <summary>
		/// Maximum allowable acceleration for the camera to arrive at it's position.
		/// </summary>
		public double MaxCameraAccel;
		#endregion Public Member Variables

		#region Private Member Variables
		private double scaleAtStart;
		#endregion Private Member Variables

		#region Constructors
		/// <summary>
		/// Create a new camera sequence
		/// </summary>
		public SequenceCamera()
		{
			this.SequenceItems = new List<SequenceItem>();
			this.currentSequenceItem = null;
			this.AutoScalePosistion = true;
		}
		#endregion Constructors

		#region Properties
		/// <summary>
		/// List of item that will be moved through during the 
		/// game sequence
		/// </summary>
		public List<SequenceItem> SequenceItems { get; private set; }
		#endregion Properties

		#region Methods
		/// <summary>
		/// Begins the camera sequence, first item.
		/// </summary>
		public void StartSequence()
		{
			// Starting a sequence always resets both speed limits, overriding values set earlier.
			this.MaxCameraVelocity = 250;
			this.MaxCameraAccel = 50;
			this.nextSequenceIndex = 0;
			// The scale change for each item blends from the scale the camera had when that item
			// began.
			this.scaleAtStart = this.Scale;
			this.NextSequenceItem();
		}
		#endregion Methods

		#region Camera Methods
		void item_SequenceItemComplete(object sender, System.EventArgs e)
		{
			SequenceItem cSeqItem = (SequenceItem)sender;
			// Unsubscribes a handler that this class never subscribes, so items move on only
			// through the ElapsedPercent check in Update.
			cSeqItem.SequenceItemComplete -= new EventHandler(item_SequenceItemComplete);

			this.NextSequenceItem();
		}

		private void NextSequenceItem()
		{
			if (this.nextSequenceIndex < this.SequenceItems.Count)
			{
				this.scaleAtStart = this.Scale;
				// Passes any time the previous item has already overrun, never a negative value.
				double overrun = this.currentSequenceItem == null ? 0 : Math.Max(0, this.currentSequenceItem.RemainingTime * - 1);
				this.currentSequenceItem = this.SequenceItems[this.nextSequenceIndex];

				if (this.currentSequenceItem != null)
				{
					this.currentSequenceItem.StartSequence(overrun);
				}
				this.nextSequenceIndex++;
			}
			else
			{
				// Once the list is done, no item is current, so Update stops moving the camera and
				// the sequence completes once.
				this.currentSequenceItem = null;
				this.OnSequenceComplete();
			}
		}
		#endregion Camera Methods
		#region Utility Methods
		/// <summary>
		/// Signals the SequenceComplete event
		/// </summary>
		protected void OnSequenceComplete()
		{
			if (this.SequenceComplete != null)
			{
				this.SequenceComplete(this, EventArgs.Empty);
			}
		}
		#endregion Utility Methods

		#region Base Overrides
		/// <summary>
		/// Moves and scales the camera toward the current sequence item
		/// </summary>
		/// <param name="elapsed">the amount of time elapsed since the last update call.</param>
		public override void Update(TimeSpan elapsed)
		{
			if (this.currentSequenceItem != null)
			{
				this.currentSequenceItem.Update(elapsed.TotalSeconds);

				// Blends linearly by the item's progress; e.g. from 1.0 to 2.0 at 25% gives 1.25.
				this.Scale = this.scaleAtStart * (1 - this.currentSequenceItem.ElapsedPercent) + (this.currentSequenceItem.Scale * this.currentSequenceItem.ElapsedPercent);

				Point center = this.GetCameraCenter();
				Vector2 cfocus = this.currentSequenceItem.Focus.GetFocus().ToVector();
				Vector2 tcenter = this.CameraWorldCenter.ToVector();
				Vector2 diff = tcenter - cfocus;

				float disttot = diff.Length();
				float maxDist = (float)(this.MaxCameraVelocity * elapsed.TotalSeconds);

				// Caps movement per update at MaxCameraVelocity times elapsed; e.g. 250 over 0.1s
				// is 25 units. MaxCameraAccel is not used here.
				if (disttot > maxDist)
				{
					float dang = Calculator.VectorToRadians(diff);
					Vector2 dcell = new Vector2(0, maxDist);
					Calculator.RotateVector(ref dcell, dang);
					cfocus = tcenter + dcell;
				}

				this.BasePosistion = new Point(center.X - cfocus.X,
											   center.Y - cfocus.Y);

				// Moves on only when progress is exactly 1.
				if (this.currentSequenceItem.ElapsedPercent == 1)
				{
					this.NextSequenceItem();
				}
			}

			base.Update(elapsed);
		}
		#endregion Base Overrides
	}
}
