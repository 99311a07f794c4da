/*
 * Displays the logout message passed to the constructor in a window that the user can drag by its
 * background.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace DRANOVAN.Scanner.Elements.Windows
{
	public partial class DialogLoggedOut
	{
		public DialogLoggedOut(string notification)
		{
			InitializeComponent();
			LogoutNotification.Text = notification;
			// Every way of closing the window, including the close button, ends the application
			// through OnClosing.
			Closing += OnClosing;
		}
		
		private void OnClosing(object sender, CancelEventArgs cancelEventArgs)
		{
			Application.Current.Shutdown();
		}

		private void BtnClose_OnClick(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void Background_OnMouseDown(object sender, MouseButtonEventArgs e)
		{
			DragMove();
		}
	}
}
