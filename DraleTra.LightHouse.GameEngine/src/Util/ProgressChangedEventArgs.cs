using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace DraleTra.LightHouse.GameEngine.Util
{
    /// <summary>
    /// Progress is a percentage from 0 to 100, not a fraction.
    /// </summary>
    public class ProgressChangedEventArgs : EventArgs
    {
        public ProgressChangedEventArgs(double progress)
        {
            this.progress = progress;
        }
        private double progress;

        /// <summary>
        /// Percentage of downloaded, ranges between 0 and 100
        /// </summary>
        public double Progress
        {
            get { return progress; }
        }
    }
}
