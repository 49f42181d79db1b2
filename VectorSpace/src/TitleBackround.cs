using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace VectorSpace
{
    public partial class TitleBackround : UserControl
    {
        /// <summary>
        /// Shared by every CreateStar call so each star gets its own depth, row and start offset.
        /// </summary>
        System.Random m_random;
        LinearGradientBrush m_starBrush;

        public TitleBackround()
        {
            InitializeComponent();

            m_random = new Random();
            Loaded += new RoutedEventHandler(TitleBackround_Loaded);

            m_starBrush = new LinearGradientBrush();
            // The gradient runs from opaque white through translucent blue, magenta and dark red
            // to fully transparent at offset 1, giving each streak a fading tail; one brush is
            // shared by all stars.
            m_starBrush.GradientStops.Add(new GradientStop() { Color = Colors.White, Offset = 0.0 });
            m_starBrush.GradientStops.Add(new GradientStop() { Color = Colors.White, Offset = 0.2 });
            m_starBrush.GradientStops.Add(new GradientStop() { Color = Color.FromArgb(190, 40, 40, 255), Offset = 0.4 });
            m_starBrush.GradientStops.Add(new GradientStop() { Color = Color.FromArgb(120, 255, 0, 255), Offset = 0.7 });
            m_starBrush.GradientStops.Add(new GradientStop() { Color = Color.FromArgb(60, 128, 0, 0), Offset = 0.9 });
            m_starBrush.GradientStops.Add(new GradientStop() { Color = Color.FromArgb(0, 0, 0, 0), Offset = 1.0 });
        }

        private void TitleBackround_Loaded(object sender, RoutedEventArgs e)
        {
            // Stars are added only once the control is loaded, twenty per load.
            for (int i = 0; i < 20; ++i)
            {
                CreateStar();
            }
        }

        public void CreateStar()
        {
            // Depth lies in [0.25, 1), and a smaller depth means a nearer star: depth 0.25 gives
            // length 225, opacity 0.75 and a 2.5 s pass, while depth near 1 gives a short, faint
            // streak taking about 10 s.
            var depth = 0.25 + m_random.NextDouble() * 0.75;
            Line star = new Line();
            LayoutRoot.Children.Add(star);
            star.X1 = 0;
            star.X2 = 400 * Math.Pow(1 - depth, 2);
            star.Y1 = star.Y2 = m_random.NextDouble() * 600;
            star.Stroke = m_starBrush;
            star.StrokeThickness = 1;
            star.Opacity = 1 - depth;
            var story = new Storyboard();
            // A fresh Guid key keeps each storyboard's resource key distinct.
            LayoutRoot.Resources.Add(Guid.NewGuid().ToString(), story);
            DoubleAnimation anim_star = new DoubleAnimation();
            anim_star.Duration = new Duration(TimeSpan.FromSeconds(depth * 10));
            // Canvas.Left sweeps from 1801 to -101, so streaks move right to left.
            anim_star.From = 1801;
            anim_star.To = -101;
            Storyboard.SetTarget(anim_star, star);
            Storyboard.SetTargetProperty(anim_star, new PropertyPath("(Canvas.Left)"));
            story.Children.Add(anim_star);
            story.RepeatBehavior = RepeatBehavior.Forever;
            story.Begin();
            // Jumps ahead by up to 10 seconds so stars are spread along the path instead of all
            // entering together.
            story.Seek(TimeSpan.FromSeconds(m_random.NextDouble() * 10));
        }
    }
}
