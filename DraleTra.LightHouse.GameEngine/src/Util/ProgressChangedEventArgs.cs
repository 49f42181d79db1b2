using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace DraleTra.LightHouse.GameEngine.Util
{
    /// <summary>
    /// Progress is a fraction from 0 to 1, not a percentage.
    /// </summary>
    public class ProgressChangedEventArgs : EventArgs
    {
        public ProgressChangedEventArgs(double progress)
        {
            this.progress = progress;
        }
        private double progress;

        /// <summary>
        /// Fraction downloaded, ranges between 0 and 1
        /// </summary>
        public double Progress
        {
            get { return progress; }
        }
    }
}
