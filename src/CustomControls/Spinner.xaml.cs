/*
 * Shows or hides a busy overlay in a WPF user control, resetting the progress element to 0 when
 * shown and setting it to 100 when hidden.
 */
using System.Windows.Controls;

namespace DRANOVAN.Scanner.Elements.CustomControls
{
    /// <summary>
    /// Interaction logic for Spinner.xaml
    /// </summary>
    public partial class Spinner : UserControl
    {
        public Spinner()
        {
            // Loads the markup that creates ProgressSpinner and Overlay, so it must run before
            // either method is called.
            this.InitializeComponent();
        }

        public void HideSpinner()
        {
            this.ProgressSpinner.Value = 100;
            // Collapsed rather than Hidden, so the overlay also stops taking layout space.
            this.Overlay.Visibility = System.Windows.Visibility.Collapsed;
        }

        public void ShowSpinner()
        {
            this.ProgressSpinner.Value = 0;
            this.Overlay.Visibility = System.Windows.Visibility.Visible;
        }
    }
}
