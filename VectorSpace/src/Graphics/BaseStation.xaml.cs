/*
 * Code-behind for the base station graphic control; its constructor only loads the XAML content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;

namespace VectorSpace.Graphics
{
    public partial class BaseStation : UserControl
    {
        public BaseStation()
        {
            // Required to initialize variables
            InitializeComponent();
        }
    }
}
