/*
 * Counts down a wave's remaining time and shows it as colored text. It is driven by GameManager's
 * UpdateEnded event, which is hooked only if a manager exists when the control is constructed, or
 * by calling Update directly. SetTimer loads a duration. Each update subtracts the elapsed time,
 * clamps the result at zero, raises TimeElapsed on reaching zero, recolors the text and redraws
 * it. Once at zero, updates do nothing until SetTimer is called again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using DraleTra.LightHouse.GameEngine;

namespace VectorSpace
{
    public partial class WaveTimer : UserControl
    {
        TimeSpan m_timeRemaining;

        public event EventHandler TimeElapsed;

        public WaveTimer()
        {
            // Required to initialize variables
            InitializeComponent();
            GameManager manager = GameManager.Current;
            if (manager != null)
            {
                manager.UpdateEnded += new EventHandler<UpdateEventArgs>(manager_UpdateEnded);
            }
            // Update casts Foreground to SolidColorBrush and changes this brush's Color in place,
            // so the foreground has to stay a SolidColorBrush.
            TimerText.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 255, 0));
        }

        public TimeSpan TimeRemaining
        {
            get { return m_timeRemaining; }
        }

        public void SetTimer(TimeSpan timeRemaining)
        {
            // The text is not redrawn here; it changes on the next Update that finds time
            // remaining.
            m_timeRemaining = timeRemaining;
        }

        void manager_UpdateEnded(object sender, EventArgs e)
        {
            // The elapsed time comes from GameManager.Current.LastElapsed; the sender is ignored.
            Update(GameManager.Current.LastElapsed);
        }

        public void Update(TimeSpan timeElapsed)
        {
            // This guard makes TimeElapsed fire only on the update that crosses zero.
            if (m_timeRemaining > TimeSpan.Zero)
            {
                m_timeRemaining -= timeElapsed;
                if (m_timeRemaining <= TimeSpan.Zero)
                {
                    m_timeRemaining = TimeSpan.Zero;
                    if (TimeElapsed != null)
                    {
                        TimeElapsed(this, EventArgs.Empty);
                    }
                }
                SolidColorBrush brush = (SolidColorBrush)TimerText.Foreground;
                // Compares the millisecond component, not the total, so the text flashes white in
                // the last 200 ms of each second counted down.
                if (m_timeRemaining.Milliseconds <= 200)
                {
                    brush.Color = Colors.White;
                }
                else if (m_timeRemaining.TotalSeconds > 5 && m_timeRemaining.TotalSeconds < 10)
                {
                    brush.Color = Colors.Yellow;
                }
                else if (m_timeRemaining.TotalSeconds <= 5)
                {
                    brush.Color = Colors.Red;
                }
                else
                {
                    brush.Color = Color.FromArgb(255, 0, 255, 0);
                }
                SetTimerText();
            }
        }

        public void SetTimerText()
        {
            // Whole seconds are truncated and padded to four digits, and the milliseconds are
            // padded to three digits and cut to two; 12.345 s shows "0012.34" and 7 ms shows
            // ".00".
            TimerText.Text =
                ((int)(m_timeRemaining.TotalSeconds)).ToString().PadLeft(4, '0')
                + "." + m_timeRemaining.Milliseconds.ToString().PadLeft(3, '0').Substring(0, 2);
        }

       
    }
}
