/*
 * Code-behind for a light control whose write-only CurrentColor property sets the Color of its
 * XAML brush named LightColor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace VectorSpace
{
    public partial class StatusLight : UserControl
    {
        public StatusLight()
        {
            InitializeComponent();
        }

        public System.Windows.Media.Color CurrentColor
        {
            set { LightColor.Color = value; }
        }

    }
}
