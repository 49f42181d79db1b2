/*
 * Game-over overlay: the caller sets ScoreValue before the control loads; on Loaded it shows that
 * score, plays the BackgroundOpacity storyboard, and raises AnimComplete once that storyboard
 * finishes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace VectorSpace
{
    public partial class GameOver : UserControl
    {
        public event EventHandler AnimComplete;
        private int m_score;

        public GameOver()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(GameOver_Loaded);
        }

        void GameOver_Loaded(object sender, RoutedEventArgs e)
        {
            // A score of 1234 shows as 0000001234; values already ten digits or longer are shown
            // unpadded.
            Score.Text = m_score.ToString().PadLeft(10, '0');
            this.BackgroundOpacity.Completed += new EventHandler(BackgroundOpacity_Completed);

            BackgroundOpacity.Begin();
        }

        void BackgroundOpacity_Completed(object sender, EventArgs e)
        {
            if (AnimComplete != null)
                AnimComplete(this, EventArgs.Empty);
        }

        public int ScoreValue
        {
            set { m_score = value; }
        }
    }
}
