/*
 * Starts the TrailAnim storyboard from the Loaded handler instead of the constructor, so it begins
 * once the control is in the visual tree.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Animation;

namespace VectorSpace.Graphics
{
    public partial class Bullet2 : UserControl
    {
        public Bullet2()
        {
            InitializeComponent();

            Loaded += new RoutedEventHandler(Bullet2_Loaded);
        }

        private void Bullet2_Loaded(object sender, RoutedEventArgs e)
        {
            TrailAnim.Begin();
        }
    }
}
