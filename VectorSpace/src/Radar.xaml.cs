/*
 * Draws a radar view of the game objects around a focus object as 2-pixel dots on LayoutRoot. A
 * call to Update redraws at most once per MinUpdateDelay (1 s by default): it clears all dots,
 * plots objects of mass at least 10 inside the range to scale and colours them by Tag, and pins
 * out-of-range enemies to the range circle in magenta. Nothing is drawn until FocusObject is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

using DraleTra.LightHouse.GameEngine;
using DraleTra.LightHouse.GameEngine.GameObjects;

using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Mathematics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;

using VectorSpace.Graphics;
using VectorSpace.Asteroids;

namespace VectorSpace
{
    public partial class Radar : UserControl
    {
      
        private SimpleObject m_focusObject;
        private TimeSpan m_minUpdateDelay;
        /// <summary>
        /// Update does nothing before this time; it starts at construction time, so the first call
        /// draws.
        /// </summary>
        DateTime m_nextUpdate;
        float m_minMass;

        public Radar()
        {
            // Required to initialize variables
            InitializeComponent();
            m_minUpdateDelay = TimeSpan.FromMilliseconds(1000);
            m_nextUpdate = DateTime.Now; 
            m_minMass = 10;

          
        }
      
        public SimpleObject FocusObject
        {
            set { this.m_focusObject = value; }
        }

        public TimeSpan MinUpdateDelay
        {
            set { this.m_minUpdateDelay = value; }
        }

        public void Update(float distanceFromFocus)
        {

            // A square of side 2*distanceFromFocus centred on the focus is stretched onto the
            // control. With Width 200 and a range of 1000, xScale is 0.1, and an object 500 right
            // of the focus lands at (1000+500)*0.1 = 150.
            double xScale = this.Width / (distanceFromFocus * 2);
            double yScale = this.Height / (distanceFromFocus * 2);
            
            if (this.m_focusObject == null)
                return;

            Vector2 position = this.m_focusObject.ObjectBody.Position;

            Vector2 otherLoc;
            Body    body;
            Color   color;
            Boolean    enemy = false;
            // Calls that arrive before m_nextUpdate leave the old dots on screen.
            if (this.m_focusObject != null && DateTime.Now > this.m_nextUpdate)
            {
                // remove old blips;
                LayoutRoot.Children.Clear();

                
                foreach (SimpleObject go in GameManager.Current.Objects)
                {
                    
                    body = go.ObjectBody;
                    otherLoc = body.Position;
                    enemy = false;

                    // Any non-null Tag must be a string, or the cast throws; a tag starting with
                    // "enemy" marks an enemy.
                    if (go.Tag != null )
                        enemy = ((string)go.Tag).StartsWith("enemy");

                    

                    // Near, heavy-enough objects are blue for enemies, orange for "torpedo" tags
                    // and translucent dark red otherwise; light or distant objects that are not
                    // enemies are not drawn.
                    if (body.Mass >= m_minMass && Calculator.DistanceBetweenPointAndPoint(otherLoc,position) < distanceFromFocus)
                    {
                        if (enemy)
                        {
                            color = Colors.Blue;
                        }
                        else if (go.Tag != null && ((string)go.Tag).StartsWith("torpedo"))
                        {
                            color = Color.FromArgb(180, 180, 60, 0);
                        }
                        else
                        {
                            color = Color.FromArgb(120, 120, 0, 0);
                        }
                    
                        this.LayoutRoot.Children.Add(GetBlip(((distanceFromFocus + otherLoc.X) - position.X) * xScale, ((distanceFromFocus + otherLoc.Y) - position.Y) * yScale, color));
                    }
                    else if (enemy)
                    {
                        // A distant enemy becomes a marker on the range edge: a vector of length
                        // distanceFromFocus is rotated by the angle of the focus-minus-enemy
                        // offset and placed around the focus.
                        float angle = Calculator.VectorToRadians(position - otherLoc);
                        otherLoc = new Vector2(0, distanceFromFocus);
                        Calculator.RotateVector(ref otherLoc, angle);
                        otherLoc += position;
                        this.LayoutRoot.Children.Add(GetBlip(((distanceFromFocus + otherLoc.X) - position.X) * xScale, ((distanceFromFocus + otherLoc.Y) - position.Y) * yScale, Colors.Magenta));
                    }
                }

                // The next redraw time counts from now, so late calls lengthen the interval rather
                // than catch up.
                this.m_nextUpdate = DateTime.Now.Add(this.m_minUpdateDelay);
            }

        }


        /// <summary>
        /// Returns a 2x2 ellipse centred on (x,y) by shifting it 1 left and 1 up; the Canvas
        /// offsets only take effect if LayoutRoot is a Canvas.
        /// </summary>
        private FrameworkElement GetBlip(double x, double y, Color color)
        {
            Ellipse blip = new Ellipse();
            blip.Fill = new SolidColorBrush(color);

            blip.Width = 2;
            blip.Height = 2;

            blip.SetValue(Canvas.LeftProperty, x-1);
            blip.SetValue(Canvas.TopProperty, y-1);

            return blip;
        }
    }
}
