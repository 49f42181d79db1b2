/*
 * Shows a frame rate measured over the game manager's AfterSimulation updates. Start records the
 * time and subscribes, and every twentieth update the rate is recomputed from the elapsed ticks.
 * The static helpers add a started viewer to a panel or stop and remove every viewer in it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace DraleTra.LightHouse.GameEngine.Util
{
    public partial class FramerateViewer : UserControl
    {
        private TimeSpan lastTime;
        private int frameIndex;

        public FramerateViewer()
        {
            InitializeComponent();
        }

        #region Static Methods

        public static void AddAndStart(Panel parent)
        {
            FramerateViewer viewer = new FramerateViewer();
            // The large ZIndex draws the viewer above siblings with lower z-index.
            viewer.SetValue(Canvas.ZIndexProperty, 999999);
            parent.Children.Add(viewer);
            viewer.Start();
        }

        public static void RemoveAndStop(Panel parent)
        {
            // Walks backwards so RemoveAt does not shift children still to be checked.
            for (int i = parent.Children.Count - 1; i >= 0; i--)
            {
                if (parent.Children[i] is FramerateViewer)
                {
                    ((FramerateViewer)parent.Children[i]).Stop();
                    parent.Children.RemoveAt(i);
                }
            }
        }

        #endregion

        #region Prop Methods

        public void Start()
        {
            // Stop must run against the same GameManager.Current to unhook this handler.
            lastTime = new TimeSpan(DateTime.Now.Ticks);
            frameIndex = 0;
            GameManager.Current.AfterSimulation += new EventHandler<UpdateEventArgs>(Current_AfterSimulation);
        }

        public void Stop()
        {
            GameManager.Current.AfterSimulation -= new EventHandler<UpdateEventArgs>(Current_AfterSimulation);
        }

        #endregion

        #region Event handlers

        private void Current_AfterSimulation(object sender, UpdateEventArgs e)
        {
            frameIndex++;
            if (frameIndex == 20)
            {
                TimeSpan now = new TimeSpan(DateTime.Now.Ticks);
                // Ticks are 100 ns, so 20 frames take 20 × 10,000,000 / ticks per second; 20
                // frames in 5,000,000 ticks (0.5 s) show 40.00.
                this.FrameRateText.Text = string.Format("{0:0.00}", 200000000 / ((Decimal)(now.Ticks - lastTime.Ticks)));
                lastTime = now;
                frameIndex = 0;
            }
        }

        #endregion
    }
}
