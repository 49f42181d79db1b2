/*
 * Moon graphic that starts its MoonRotation storyboard on Loaded, so the spin begins only once the
 * control is in the visual tree.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace VectorSpace.Graphics
{
    public partial class Moon : UserControl
    {
        public Moon()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(Moon_Loaded);
        }

        void Moon_Loaded(object sender, RoutedEventArgs e)
        {
            this.MoonRotation.Begin();
        }
    }
}
