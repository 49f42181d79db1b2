using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace VectorSpace
{
    public partial class ShieldMeter : UserControl
    {
        public ShieldMeter()
        {
            // Required to initialize variables
            InitializeComponent();
        }


        /// <summary>
        /// Sets the current shields levels of the spaceship based on the percent
        /// passed in.
        /// </summary>
        /// <param name="percent">The percentage form 0.0 to 1.0 for shields.</param>
        public void SetShields(double percent)
        {
            // Clamp to 0..1 so the cover line stays within the 500-pixel gauge.
            if (percent > 1)
            {
                percent = 1;
            }
            if (percent < 0)
            {
                percent = 0;
            }
            // The cover grows from the top as shields drop: 0.6 covers 200 pixels.
            ShieldsCover.Y2 = 500 * (1 - percent);
            // The state checks keep the alarm from restarting on every call while it already runs
            // or stays stopped.
            if (percent <= 0.35 && RedAlert.GetCurrentState() == ClockState.Stopped)
            {
                RedAlert.Begin();
            }
            else if (percent > 0.35 && RedAlert.GetCurrentState() != ClockState.Stopped)
            {
                RedAlert.Stop();
            }
        }

    }
}
