/*
 * High-score name form: clicking SubmitScore or pressing Enter in NameEntry raises Submitted with
 * empty arguments, so listeners read the name from the control itself; focusing the box clears its
 * "NAME" placeholder.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace VectorSpace
{
    public partial class HighScoreEntry : UserControl
    {
        public event EventHandler Submitted;

        public HighScoreEntry()
        {
            InitializeComponent();
            
            NameEntry.GotFocus += new RoutedEventHandler(NameEntry_GotFocus);
            NameEntry.KeyUp += new KeyEventHandler(NameEntry_KeyUp);
            SubmitScore.Click += new RoutedEventHandler(SubmitScore_Click);
        }

        void SubmitScore_Click(object sender, RoutedEventArgs e)
        {
            if (Submitted != null)
                Submitted(this, EventArgs.Empty);
        }

        void NameEntry_KeyUp(object sender, KeyEventArgs e)
        {
            // Only Enter submits; every other key just edits the text. KeyUp fires after the key
            // is released.
            if (e.Key == Key.Enter)
            {
                if (Submitted != null)
                    Submitted(this, EventArgs.Empty);
            }
        }

        void NameEntry_GotFocus(object sender, RoutedEventArgs e)
        {
            // Clears only the exact placeholder, so a name the player already typed survives
            // refocusing.
            if (NameEntry.Text == "NAME")
                NameEntry.Text = "";
        }
    }
}
