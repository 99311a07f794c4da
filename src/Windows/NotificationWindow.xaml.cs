/*
 * Shows a header and a message in a draggable window with a close button.
 */
using System;
using System.Windows;
using System.Windows.Input;


namespace DRANOVAN.Scanner.Elements.Windows
{
	public partial class NotificationWindow
	{
		public NotificationWindow(string header, string notification)
		{
			InitializeComponent();
			LblHeader.Text = header;
			LblNotification.Text = notification;
			ContentRendered += NotificationWindow_ContentRendered;
		}

		private void NotificationWindow_ContentRendered(object sender, EventArgs e)
		{
			// ActualHeight is known only after rendering, so the window grows here by the message
			// label's rendered height.
			this.Height += LblNotification.ActualHeight;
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
