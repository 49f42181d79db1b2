/*
 * Moves and zooms the camera so the tracked game objects fit in the view canvas, optionally
 * keeping one focus object at the center. Each Update merges the objects' geometry bounding boxes
 * into one box. It mirrors that box around the focus object when one is set, pads it by the buffer
 * sizes, and takes the scale that fits it in the canvas. Scale and position then move toward their
 * targets by no more than per-second limits times the elapsed seconds. Tracked objects drop out
 * when their Removed event fires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DraleTra.LightHouse.GameEngine.GameObjects;
using DraleTra.LightHouse.GameEngine.Util;

namespace DraleTra.LightHouse.GameEngine.Cameras
{
    public class MultipleObjectsFocusScalingCamera : BaseCamera
    {
        /// <summary>
        /// Changed only through AddTrackedObject and RemoveTrackedObject, so list membership and
        /// the Removed subscription stay paired.
        /// </summary>
        List<GameObject> trackedObjects;

        #region Private Fields

        /// <summary>
        /// Margin added on both the left and the right of the merged bounds, with BufferHeight
        /// doing the same above and below.
        /// </summary>
        public float BufferWidth;
        public float BufferHeight;
        /// <summary>
        /// With the default .1 and a 0.5 second frame, the scale moves at most 0.05 toward its
        /// target.
        /// </summary>
        public double MaxScaleChangePerSecond;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// With the default 250 and a 0.02 second frame, each axis of BasePosistion moves at most 5
        /// units.
        /// </summary>
        public Point MaxPosistionChangePerSecond;

        public GameObject FocusObject;

        #endregion Public Properties

        #region Constructors

        public MultipleObjectsFocusScalingCamera()
        {
            trackedObjects = new List<GameObject>();
            MaxScaleChangePerSecond = .1f;
            MaxPosistionChangePerSecond = new Point(250, 250);
            this.BufferWidth = 100;
            this.BufferHeight = 80;
        }

        #endregion Constructors

        #region Public Methods

        public void AddTrackedObject(GameObject trackedObject)
        {
            trackedObjects.Add(trackedObject);
            trackedObject.Removed += trackedObject_Removed;
        }

        void trackedObject_Removed(object sender, EventArgs e)
        {
            this.RemoveTrackedObject((GameObject)sender);
        }

        public void RemoveTrackedObject(GameObject trackedObject)
        {
            trackedObject.Removed -= trackedObject_Removed;
            trackedObjects.Remove(trackedObject);
        }

        public override void Update(TimeSpan elapsed)
        {
            // With no tracked objects these zeros stay as the bounds, so the box is just the
            // buffers around the origin, mirrored around the focus object if one is set.
            float minX = 0, minY = 0, maxX = 0, maxY = 0;
            if (trackedObjects.Count > 0)
            {
                float absMinX = 0, absMinY = 0, absMaxX = 0, absMaxY = 0;
                // The focus object seeds the bounds, and the loop then takes every tracked object.
                // When there is no focus object, item 0 seeds them and the loop starts at index 1.
                if (this.FocusObject != null)
                    GetAABBsInSpace(FocusObject, ref minX, ref minY, ref maxX, ref maxY);
                else
                    GetAABBsInSpace(trackedObjects[0], ref minX, ref minY, ref maxX, ref maxY);

                for (int i = this.FocusObject != null ? 0 : 1; i < trackedObjects.Count; i++)
                {

                    //maxes and mins
                    GetAABBsInSpace(trackedObjects[i], ref absMinX, ref absMinY, ref absMaxX, ref absMaxY);
                    // GetAABBsInSpace overwrites the abs values for each object, so these
                    // comparisons are what accumulate the bounds, widening them only outward.
                    if (absMinX < minX)
                        minX = absMinX;
                    if (absMinY < minY)
                        minY = absMinY;

                    if (absMaxX > maxX)
                        maxX = absMaxX;
                    if (absMaxY > maxY)
                        maxY = absMaxY;
                }
            }
            //else use default values

            double remainingXFromCenter, remainingYFromCenter;
            GameManager gameMan = GameManager.Current;
            if (this.FocusObject != null)
            {
                FarseerGames.FarseerPhysics.Mathematics.Vector2 focusPosition = this.FocusObject.ObjectBody.Position;
                // Mirrors the farther side across the focus position so the box is centered on it.
                // For focus X 100, minX 0 and maxX 300, the left gap 100 is not larger than the
                // right gap 200, so minX becomes 2*100-300 = -100.
                remainingXFromCenter = focusPosition.X - minX;
                if (remainingXFromCenter > maxX - focusPosition.X)
                    maxX = 2 * focusPosition.X - minX;
                else
                    minX = 2 * focusPosition.X - maxX;

                remainingYFromCenter = focusPosition.Y - minY;
                if (remainingYFromCenter > maxY - focusPosition.Y)
                    maxY = 2 * focusPosition.Y - minY;
                else
                    minY = 2 * focusPosition.Y - maxY;
            }

            minX -= BufferWidth;
            minY -= BufferHeight;
            maxX += BufferWidth;
            maxY += BufferHeight;

            double yRange = maxY - minY;
            double xRange = maxX - minX;
            double timePassed = elapsed.TotalSeconds;
            double oldScale = this.Scale;
            double heightScale = gameMan.ViewCanvas.Height / yRange;
            double widthScale = gameMan.ViewCanvas.Width / xRange;
            // The smaller ratio makes both ranges fit. For a canvas of 800 by 600 and ranges of
            // 400 by 400, the ratios are 2 and 1.5, so 1.5 is used.
            double newScale = Math.Min(widthScale, heightScale);
            double scaleChange = (newScale - oldScale);
            double maxScaleChange = MaxScaleChangePerSecond * timePassed;
            //if too great of a change, then set to maxChange
            if (Math.Abs(scaleChange) > maxScaleChange)
            {
                if (scaleChange > 0)
                    newScale = Scale + (MaxScaleChangePerSecond * timePassed);
                else
                    newScale = Scale - (MaxScaleChangePerSecond * timePassed);
            }
            this.Scale = newScale;
            // Because widthScale * xRange equals the canvas width, the second term is half the
            // width left over at the current scale, which centers the box. For width 800, xRange
            // 400 and Scale 1, newX is -minX plus 200.
            double newX = minX * this.Scale * -1 + (widthScale - this.Scale) * xRange / 2;
            double newY = minY * this.Scale * -1 + (heightScale - this.Scale) * yRange / 2;

            //set posistion if necessary, but limit the location changes
            Point basePos = BasePosistion;
            double xChange = newX - basePos.X;
            double yChange = newY - basePos.Y;
            double maxXChange = MaxPosistionChangePerSecond.X * timePassed;
            double maxYChange = MaxPosistionChangePerSecond.Y * timePassed;

            // Each axis is clamped on its own, so a long move spans several frames and the box can
            // sit off center until it catches up.
            if (Math.Abs(xChange) > maxXChange)
            {
                if (xChange > 0)
                    newX = basePos.X + maxXChange;
                else
                    newX = basePos.X - maxXChange;
            }

            if (Math.Abs(yChange) > maxYChange)
            {
                if (yChange > 0)
                    newY = basePos.Y + maxYChange;
                else
                    newY = basePos.Y - maxYChange;
            }

            BasePosistion = new Point(newX, newY);

            base.Update(elapsed);
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Replaces the four values with the geometry's axis-aligned bounding box instead of
        /// merging; the caller does the merging.
        /// </summary>
        void GetAABBsInSpace(GameObject gobj, ref float minX, ref float minY, ref float maxX, ref float maxY)
        {
            minX = gobj.ObjectGeom.AABB.Min.X;
            minY = gobj.ObjectGeom.AABB.Min.Y;
            maxX = gobj.ObjectGeom.AABB.Max.X;
            maxY = gobj.ObjectGeom.AABB.Max.Y;
        }

        #endregion
    }
}
