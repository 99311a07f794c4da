/*
 * Offers to update now or later. Choosing now opens the installer address through the shell and
 * closes the window; the close handler then shows an update notice and shuts down the application.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using DRANOVAN.Scanner.Elements.Code.Helpers;


namespace DRANOVAN.Scanner.Elements.Windows
{
	public partial class UpdateWindow
	{
		/// <summary>
		/// Set only by the update-now button and read on close to decide whether to show the notice
		/// and exit.
		/// </summary>
		private bool updatingNow;

		public UpdateWindow()
		{
			InitializeComponent();
			Closed += OnClosed;
		}

		private void OnClosed(object sender, System.EventArgs eventArgs)
		{
			if (updatingNow)
			{
				new NotificationWindow("Updating", "Thank you for your update request. Please proceed with the installation that should now be underway. You may be prompted to save the file prior to installation. If you are not prompted to install yet, please check your anti-virus program as it may be blocking the installation and it may require that you manually authorize the download of the update.")
				{
				    Topmost = true
				}.ShowDialog();
				// ShowDialog blocks until the notice closes, so shutdown waits for the user.
				Application.Current.Shutdown();
			}
		}

		private void Background_OnMouseDown(object sender, MouseButtonEventArgs e)
		{
			DragMove();
		}

        private void BtnUpdateNow_OnClick(object sender, RoutedEventArgs e)
		{
			updatingNow = true;
			

			// The flag is set before this call, so OnClosed sees it when Close runs.
			Process.Start(new ProcessStartInfo(Constants.Paths.InstallerUrl) { UseShellExecute = true });
			Close();
		}

		private void BtnUpdateLater_OnClick(object sender, RoutedEventArgs e)
		{
			Close();
		}
	}
}
