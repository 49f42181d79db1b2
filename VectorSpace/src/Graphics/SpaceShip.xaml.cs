/*
 * Ship graphic whose whole appearance is defined in its XAML, which the constructor loads.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace VectorSpace.Graphics
{
    public partial class SpaceShip : UserControl
    {
        public SpaceShip()
        {
            InitializeComponent();
        }
    }
}
