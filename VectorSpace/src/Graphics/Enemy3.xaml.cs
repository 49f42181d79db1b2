/*
 * Code-behind for the Enemy3 graphic control. After loading its XAML, it waits for the Loaded
 * event and then begins the RotateAnim storyboard.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace VectorSpace.Graphics
{
    public partial class Enemy3 : UserControl
    {
        public Enemy3()
        {
            // Required to initialize variables
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(Enemy3_Loaded);
        }

        void Enemy3_Loaded(object sender, RoutedEventArgs e)
        {
            RotateAnim.Begin();
        }


    }
}
