/*
 * Title screen that reports download progress and then enables its buttons. DownloadManager
 * progress is only stored in a field; a DispatcherTimerGameLoop created on Loaded redraws the
 * loading text from it. ShowButtons stops that timer, so it needs Loaded to have run first.
 * StartClick is raised when the Start button is clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using DraleTra.LightHouse.GameEngine;
using DraleTra.LightHouse;
using DraleTra.LightHouse.GameEngine.Util;

namespace VectorSpace
{
    public partial class Title : UserControl
    {
        DispatcherTimerGameLoop timer;
        private double progress;

        public event EventHandler StartClick;

        public Title()
        {
            // Required to initialize variables
            InitializeComponent();
            progress = 0;
            // The subscription is made in the constructor, before the timer exists, so progress
            // reported early is already held in the field when the first redraw happens.
            DownloadManager.Current.ProgressChanged += new EventHandler<DraleTra.LightHouse.GameEngine.Util.ProgressChangedEventArgs>(Current_ProgressChanged);
            this.Loaded += new RoutedEventHandler(Title_Loaded);
        }

        void Current_ProgressChanged(object sender, DraleTra.LightHouse.GameEngine.Util.ProgressChangedEventArgs e)
        {
            progress = e.Progress;
        }

        void Title_Loaded(object sender, RoutedEventArgs e)
        {
            timer = new DispatcherTimerGameLoop(250.0);
            timer.Update += new DispatcherTimerGameLoop.UpdateHandler(timer_Update);
            timer.Start();
            TitleText.Text = "VECTOR SPACE:\nZERO";
            LoadingColorAnim.Begin();
        }

        void timer_Update(TimeSpan elapsed)
        {
            // The fraction is truncated to a whole percent and padded to three digits; 0.075
            // becomes "007%" and 1.0 becomes "100%".
            string progressText = ((int)(progress * 100)).ToString().PadLeft(3, '0') + "%";
            LoadingText.Text = "Loading: " + progressText;
        }

        public void StartAnim()
        {
            TitleAnim.Begin();
            TitleColorAnim.Begin();
        }

        public void ShowButtons()
        {
            // timer is assigned only in Title_Loaded, so calling this before the control has
            // loaded finds it null.
            timer.Stop();
            LoadingText.Text = "FEKLAR IS NEAR";
            ButtonAnim.Begin();
            SetButtonsIsEnabled(true);
        }

        private void StartButton_Click(object sender, RoutedEventArgs e)
        {
            // When nothing has subscribed, the click does nothing.
            if (StartClick != null)
            {
                StartClick(this, EventArgs.Empty);
            }
        }

        public void SetButtonsIsEnabled(bool isEnabled)
        {
            StartButton.IsEnabled = isEnabled;
            HighScoresButton.IsEnabled = isEnabled;
        }
    }
}
