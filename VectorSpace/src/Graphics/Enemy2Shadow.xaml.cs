/*
 * Code-behind for a graphic control whose constructor only loads its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace VectorSpace.Graphics
{
    public partial class Enemy2Shadow : UserControl
    {
        public Enemy2Shadow()
        {
            // Required to initialize variables
            InitializeComponent();
        }
    }
}
