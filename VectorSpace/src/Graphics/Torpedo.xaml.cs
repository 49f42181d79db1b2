/*
 * Torpedo graphic that starts its PathOpacities and Rotator storyboards on Loaded, once the
 * control is in the visual tree.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace VectorSpace.Graphics
{
    public partial class Torpedo : UserControl
    {
        public Torpedo()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(Torpedo_Loaded);
        }

        void Torpedo_Loaded(object sender, RoutedEventArgs e)
        {
            // Both storyboards begin in the same handler, so they start together.
            PathOpacities.Begin();
            Rotator.Begin();
        }
    }
}
