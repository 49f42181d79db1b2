/*
 * Code-behind for the bullet graphic that Bullet's default factory uses; the constructor loads its
 * XAML content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace VectorSpace.Graphics
{
    public partial class Bullet1 : UserControl
    {
        public Bullet1()
        {
            // Required to initialize variables
            InitializeComponent();
        }
    }
}
