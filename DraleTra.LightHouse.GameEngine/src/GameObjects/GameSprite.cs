using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using FarseerGames.FarseerPhysics.Mathematics;
using System.Windows.Media.Effects;

namespace DraleTra.LightHouse.GameEngine.GameObjects
{
    /// <summary>
    /// A visual wrapped in scale, rotate and translate transforms, added to the playfield only
    /// while it overlaps the viewable area.
    /// </summary>
    public class GameSprite : UserControl, IDisposable
    {
        public event EventHandler Disposing;

        private FrameworkElement gfx;   //Sprite gfx
        private RotateTransform angle;        //plane orientation
        private TransformGroup transforms;
        private Vector2 center;
        private bool inPlayfield;
        private double gfxWidth;
        private double gfxHeight;

        #region Props

        public FrameworkElement GfxElement
        {
            get
            {
                return gfx;
            }
        }

        public Type GfxType { get; private set; }

        public ScaleTransform Scale { get; private set; }
        
        /// <summary>
        /// readonly current angle
        /// </summary>
        public double Angle
        {
            get
            {
                return angle.Angle;
            }
        }

        public bool InPlayfield
        {
            get
            {
                return inPlayfield;
            }
        }
        
        #endregion

        #region Ctors

        public GameSprite(FrameworkElement gfx, double width, double height)
            : this(gfx, new Vector2((float)width / 2, (float)height / 2), width, height) { }

        public GameSprite(FrameworkElement gfx)
            : this(gfx, new Vector2((float)gfx.Width / 2, (float)gfx.Height / 2), gfx.Width, gfx.Height) { }

        public GameSprite(FrameworkElement gfx, Vector2 center)
            : this(gfx, center, gfx.Width, gfx.Height) { }

        public GameSprite(FrameworkElement gfx, Vector2 center, double width, double height)
        {
            GfxType = gfx.GetType();
            this.gfx = gfx;
            this.gfxWidth = width;
            this.gfxHeight = height;
            SetupGameSprite(center);
        }

        public GameSprite(Type frameworkElementType, double width, double height)
            : this(frameworkElementType, new Vector2((float)width / 2, (float)height / 2), width, height) { }

        public GameSprite(Type frameworkElementType)
            : this(frameworkElementType, Vector2.Zero, 0, 0) { }

        public GameSprite(Type frameworkElementType, Vector2 center)
            : this(frameworkElementType, center, 0, 0) { }

        public GameSprite(Type frameworkElementType, Vector2 center, double width, double height)
        {
            GfxType = frameworkElementType;
            gfx = (FrameworkElement)Activator.CreateInstance(frameworkElementType);

            // Didn't pass in dimensions
            if (width <= 0 && height <= 0)
            {
                gfxWidth = gfx.Width;
                gfxHeight = gfx.Height;
            }
            else
            {
                gfxWidth = width;
                gfxHeight = height;
            }
            
            SetupGameSprite(center);
        }

        private void SetupGameSprite(Vector2 center)
        {
            this.Content = gfx;
            this.center = center;
            inPlayfield = false;

            // Order matters: scale, then rotate about center, then shift by -center, so the point
            // (ptX, ptY) given to UpdateSprite lines up with the sprite's center.
            transforms = new TransformGroup();
            RenderTransform = transforms;

            //Scaling
            Scale = new ScaleTransform();
            transforms.Children.Add(Scale);

            //Rotation
            angle = new RotateTransform();
            //Set the center of rotation
            angle.CenterX = center.X;
            angle.CenterY = center.Y;
            transforms.Children.Add(angle);

            //Translate
            TranslateTransform translateTransform = new TranslateTransform();
            translateTransform.X = center.X * -1;
            translateTransform.Y = center.Y * -1;
            transforms.Children.Add(translateTransform);
        }

        #endregion

        #region GameSprite Methods

        /// <summary>
        /// Starts a storyboard if it exists in this sprite's resources
        /// </summary>
        /// <param name="name"></param>
        public void StartStoryboard(string name)
        {
            if (gfx.Resources.Contains(name))
            {
                Storyboard sb = (Storyboard)gfx.Resources[name];
                // Only a stopped storyboard is begun, so calling this again does not restart an
                // animation that is running.
                if (sb.GetCurrentState() == ClockState.Stopped)
                {
                    sb.Begin();
                }
            }
        }

        /// <summary>
        /// Stops a storyboard if it exists in this sprite's resources
        /// </summary>
        /// <param name="name"></param>
        public void StopStoryboard(string name)
        {
            if (gfx.Resources.Contains(name))
            {
                Storyboard sb = (Storyboard)gfx.Resources[name];
                sb.Stop();
            }
        }

        /// <summary>
        /// Should not be called outside of an object as it is updated by the game manager
        /// </summary>
        /// <param name="ptX"></param>
        /// <param name="ptY"></param>
        /// <param name="angle"></param>
        internal void UpdateSprite(double ptX, double ptY, double angle)
        {
            // The graphic is drawn shifted back by its center, so (ptX, ptY) is its center.
            double x1 = ptX - center.X;
            double y1 = ptY - center.Y;
            double x2 = gfxWidth + x1;
            double y2 = gfxHeight + y1;

            Rect area = GameManager.Current.ViewableArea;
            // The sprite counts as visible when its box overlaps the area horizontally and
            // vertically, a box larger than the area included. A sprite of unknown (NaN) size
            // counts when its corner lies inside the area.
            if ((area.Left <= x1 && area.Right >= x1) || (area.Left <= x2 && area.Right >= x1))
            {
                if ((area.Top <= y1 && area.Bottom >= y1) || (area.Top <= y2 && area.Bottom >= y1))
                {
                    if (!inPlayfield)
                    {
                        // The sprite is added to the playfield only when it enters the view and
                        // removed when it leaves, so off-screen sprites are not drawn.
                        GameManager.Current.Playfield.Children.Add(this);
                        inPlayfield = true;
                    }
                    this.SetValue(Canvas.LeftProperty, ptX);
                    this.SetValue(Canvas.TopProperty, ptY);
                    this.angle.Angle = angle;
                    return;
                }
            }

            if (inPlayfield)
            {
                GameManager.Current.Playfield.Children.Remove(this);
                inPlayfield = false;
            }
        }

        /// <summary>
        /// Sprites use a clever trick to get world location from a sprite. Generally you want to go through GameObject's Location property instead
        /// </summary>
        /// <returns></returns>
        public Point GetPosistion()
        {
            return new Point()
            {
                X = (double)this.GetValue(Canvas.LeftProperty),
                Y = (double)this.GetValue(Canvas.TopProperty)
            };
        }

        public virtual GameSprite Clone()
        {
            // The clone is built from the element type, so the new graphic is a fresh default
            // instance.
            GameSprite n = new GameSprite(this.GfxType, center, gfxWidth, gfxHeight);
            n.SetValue(Canvas.ZIndexProperty, this.GetValue(Canvas.ZIndexProperty));
            n.Scale.ScaleX = Scale.ScaleX;
            n.Scale.ScaleY = Scale.ScaleY;
            return n;
        }

        public virtual void Dispose()
        {
            // The flag is reset but the sprite is not removed from the playfield here.
            inPlayfield = false;
            // If anything is listening to our Disposing event then call it.
            if (Disposing != null)
            {
                Disposing(this, EventArgs.Empty);
                // Handlers are dropped after firing so that a later reuse raises them only for the
                // new owner.
                Disposing = null;
            }
        } 

        #endregion
    }
}
