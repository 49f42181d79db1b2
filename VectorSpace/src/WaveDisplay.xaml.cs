/*
 * Shows the wave-intro banner through the ShowWave storyboard and raises AnimCompleted when it
 * finishes. SetWave fills in the wave and bonus text first, then StartWaveAnimation replays the
 * storyboard from its start.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace VectorSpace
{
    public partial class WaveDisplay : UserControl
    {
        #region Events
        public event EventHandler AnimCompleted;
        #endregion



        #region Ctor
        public WaveDisplay()
        {
            InitializeComponent();

            Loaded += new RoutedEventHandler(WaveDisplay_Loaded);
        }
        #endregion



        #region Events
        private void WaveDisplay_Loaded(object sender, RoutedEventArgs e)
        {
            // The Completed handler is attached in Loaded, once the storyboard from the markup is
            // available.
            ShowWave.Completed += new EventHandler(ShowWave_Completed);
        }

        private void ShowWave_Completed(object sender, EventArgs e)
        {
            // Stopping resets the animated properties, so the banner is ready for the next start.
            ShowWave.Stop();

            if (AnimCompleted != null)
                AnimCompleted(this, e);
        }
        #endregion



        #region Methods
        public void StartWaveAnimation()
        {
            // Seeking to zero, beginning and then resuming replays from the start even if the
            // storyboard was left paused.
            ShowWave.Seek(TimeSpan.FromMilliseconds(0));
            ShowWave.Begin();
            ShowWave.Resume();
        }


        public void SetWave(int wave, int bonus)
        {
            WaveText.Text = "Wave " + wave.ToString();
            if (bonus > 0)
                BonusText.Text = "Bonus: " + bonus.ToString();
            else
                BonusText.Text = "NO Bonus";

            // Wave 1 hides the bonus line, because no earlier wave exists to earn a bonus.
            if (wave != 1)
                BonusText.Visibility = Visibility.Visible;
            else
                BonusText.Visibility = Visibility.Collapsed;
        }
        #endregion
    }
}
