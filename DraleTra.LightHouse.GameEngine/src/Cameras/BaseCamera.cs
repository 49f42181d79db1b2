/*
 * Moves, scales and rotates the game's playfield canvas to act as a camera. Property setters don't
 * touch the canvas. Each change queues an updater delegate, and the next Update call runs every
 * queued updater against GameManager.Current.Playfield and then empties the queue. Position is
 * applied either as given or, with AutoScalePosistion, adjusted so that scaling pivots on the view
 * center. Both paths then recompute ScaledPosistion and CameraWorldCenter. Subclasses drive the
 * camera by setting properties and then calling base Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DraleTra.LightHouse.GameEngine.Cameras
{
    public class BaseCamera : IDisposable
    {
        /// <summary>
        /// When true, a change of scale also queues the scaled position update, because the scaled
        /// offset depends on Scale.
        /// </summary>
        public bool AutoScalePosistion = false;
        
        private double rotate;
        private double scale;
        private Point rotateFocus;
        private Point posistion;
        protected delegate void UpdaterDelegate(PlayfieldCanvas playfield);
        private List<UpdaterDelegate> updates;

        public BaseCamera()
        {
            this.updates = new List<UpdaterDelegate>();

            // The scale field starts at zero, so this assignment queues UpdateScale. Rotate and
            // BasePosistion already equal their defaults, so those two assignments queue nothing.
            Scale = 1d;
            Rotate = 0d;
            BasePosistion = new Point(0, 0);
        }

        public double Scale
        {
            get { return scale; }
            set
            {
                // Assigning the current value is ignored and queues no work.
                if (value != scale)
                {
                    scale = value;
                    AddUpdate(UpdateScale);
                    if (AutoScalePosistion)
                    { 
                        AddUpdate(UpdatePosistionScaled);
                    }
                }
            }
        }

        public double Rotate
        {
            get { return rotate; }
            // Only subclasses may change the angle; the rotation turns around RotateFocus.
            protected set {
                if (value != rotate)
                {
                    rotate = value;
                    AddUpdate(UpdateRotation);
                }
            }
        }

        public Point RotateFocus
        {
            get { return rotateFocus; }
            set {
                if (value != rotateFocus)
                {
                    rotateFocus = value;
                    AddUpdate(UpdateRotation);
                }
            }
        }

        public Point BasePosistion
        {
            get { return posistion; }
            set {
                if (value != posistion)
                {
                    posistion = value;
                    if (!AutoScalePosistion)
                    {
                        AddUpdate(UpdatePosistion);
                    }
                    else
                    {
                        AddUpdate(UpdatePosistionScaled);
                    }
                }
            }
        }

        public Point ScaledPosistion { get; private set; }

        public Point CameraWorldCenter { get; private set; }

        public virtual void Update(TimeSpan elapsed)
        {
            PlayfieldCanvas pc = GameManager.Current.Playfield;
            // With no playfield the queue is kept and replayed on a later Update.
            if (pc != null)
            {
                // Runs the newest entry first; removing the last element each time keeps the
                // remaining indices valid.
                for (int i = updates.Count - 1; i >= 0; i--)
                {
                    updates[i](pc);
                    updates.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Delegates built from the same instance method on the same object compare equal, so each
        /// updater is queued at most once between Update calls.
        /// </summary>
        protected void AddUpdate(UpdaterDelegate updater)
        {
            if (!updates.Contains(updater))
            {
                updates.Add(updater);
            }
        }

        protected void UpdateScale(PlayfieldCanvas playfield)
        {
            playfield.Scale.ScaleX = playfield.Scale.ScaleY = scale;
        }

        protected void UpdateRotation(PlayfieldCanvas playfield)
        {
            playfield.Rotate.Angle = rotate;
            playfield.Rotate.CenterX = rotateFocus.X;
            playfield.Rotate.CenterY = rotateFocus.Y;
        }

        protected void UpdatePosistion(PlayfieldCanvas playfield)
        {
            playfield.SetValue(Canvas.LeftProperty, posistion.X);
            playfield.SetValue(Canvas.TopProperty, posistion.Y);
            ScaledPosistion = posistion;
            SetCameraWorldCenter();
        }

        private void UpdatePosistionScaled(PlayfieldCanvas playfield)
        {
            Point cameraCenter = GetCameraCenter();
            // Worked: a view width of 800 gives a center of 400. Position 0 at scale 2 gives 0*2 +
            // (1-2)*400 = -400, and at scale 1 the given position is used unchanged.
            double xPos = posistion.X * Scale + (1-Scale) * cameraCenter.X;
            double yPos = posistion.Y * Scale + (1-Scale) * cameraCenter.Y;
            playfield.SetValue(Canvas.LeftProperty, xPos);
            playfield.SetValue(Canvas.TopProperty, yPos);
            ScaledPosistion = new Point(xPos,yPos);
            SetCameraWorldCenter();
        }

        public Point GetCameraCenter()
        {
            Canvas win = GameManager.Current.ViewCanvas;
            // Uses the canvas's declared Width and Height, not its rendered size.
            return new Point((win.Width / 2), (win.Height / 2));
        }

        private void SetCameraWorldCenter()
        {
            Point cameraCenter = GetCameraCenter();
            // The world point under the view center is the view center minus the playfield offset,
            // divided by the scale.
            cameraCenter.X = (cameraCenter.X - ScaledPosistion.X) / scale;
            // Worked: center 400, offset -400 and scale 2 give (400+400)/2 = 400. A scale of zero
            // gives infinite or NaN coordinates.
            cameraCenter.Y = (cameraCenter.Y - ScaledPosistion.Y) / scale;
            CameraWorldCenter = cameraCenter;
        }

        public virtual void Dispose()
        {
            // The list becomes null, so the camera must not be changed or updated after Dispose.
            updates.Clear();
            updates = null;
        }

    }
}
