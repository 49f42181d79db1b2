using System;
using System.Collections.Generic;

namespace DraleTra.LightHouse.GameEngine.GameObjects
{
	/// <summary>
	/// Manages a finite pool of sprites
	/// </summary>
	public class SpritePool
	{
		#region Delegates
		/// <summary>
		/// Method used to create a new sprite to be added to the pool
		/// </summary>
		public delegate GameSprite CreatorMethod();
		#endregion Delegates

		#region Member Variables
		private List<GameSprite> pooledSprites;
		private CreatorMethod creator;
		#endregion Member Variables

		#region Constructors
		/// <summary>
		/// Creates a new SpritePool
		/// </summary>
		/// <param name="creator">Method used to create new sprites</param>
		/// <param name="initialSprites">number of sprites to create initially</param>
		public SpritePool(CreatorMethod creator, int initialSprites)
		{
			this.pooledSprites = new List<GameSprite>();

			this.creator = creator;
			this.AddToPool(initialSprites);
		}
		#endregion Constructors

		#region Public Methods
		/// <summary>
		/// Returns a new sprite. This sprite will be removed from the existing
		/// pool, and will stay out of the pool until it is disposed
		/// </summary>
		/// <returns>The newly acquired sprite</returns>
		public GameSprite GetSprite()
		{
			GameSprite returnValue = null;

			if (this.pooledSprites.Count > 0)
			{
				// Sprites are handed out from the front of the pool, so the oldest returned sprite
				// is reused first.
				returnValue = this.pooledSprites[0];
				this.pooledSprites.RemoveAt(0);
			}
			else
			{
				// An empty pool never blocks; it grows by creating a new sprite.
				returnValue = this.creator();
			}

			// Subscribes on every hand-out, so a sprite that goes through several cycles holds one
			// subscription per cycle and is added back once for each when it is disposed.
			returnValue.Disposing += this.releasedSprite_Disposing;

			return returnValue;
		}
		#endregion Public Methods

		#region Event Handlers
		void releasedSprite_Disposing(object sender, EventArgs e)
		{
			// Disposal returns the sprite to the pool; nothing checks whether it is already there.
			this.pooledSprites.Add((GameSprite)sender);
		}
		#endregion Event Handlers

		#region Utility Methods
		private void AddToPool(int count)
		{
			for (int i = 0; i < count; i++)
			{
				this.pooledSprites.Add(this.creator());
			}
		}
		#endregion Utility Methods
	}
}
