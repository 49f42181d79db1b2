/*
 * An overlay control that plays its OverlayAnim storyboard when asked and raises
 * InstructionsComplete when the storyboard finishes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace VectorSpace
{
    public partial class InstructionOverlay : UserControl
    {

        public event System.EventHandler InstructionsComplete;
        public InstructionOverlay()
        {
            InitializeComponent();

            Loaded += new RoutedEventHandler(InstructionOverlay_Loaded);            
        }

        /// <summary>
        /// The Completed handler is hooked only on Loaded, so completion is reported only for a run
        /// that ends after the control has loaded.
        /// </summary>
        private void InstructionOverlay_Loaded(object sender, RoutedEventArgs e)
        {
            OverlayAnim.Completed += new System.EventHandler(OverlayAnim_Completed);
        }

        private void OverlayAnim_Completed(object sender, System.EventArgs e)
        {
            // Raised only when there is a subscriber, with this overlay as the sender.
            if (InstructionsComplete != null)
                this.InstructionsComplete(this, System.EventArgs.Empty);
        }

        public void StartOverlayAnim()
        {
            OverlayAnim.Begin();
        }
    }
}
