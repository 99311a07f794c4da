/*
 * Displays a Message: its header, its body, its post time in the shared message format, and an
 * optional link. After render the window grows by the header and body heights. A click on the link
 * opens the address through the shell.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using DRANOVAN.Scanner.Elements.Code.Data.Main;
using DRANOVAN.Scanner.Elements.Code.Helpers;
using FontWeights = System.Windows.FontWeights;

namespace DRANOVAN.Scanner.Elements.Windows
{
    /// <summary>
    /// Interaction logic for MessageWindow.xaml
    /// </summary>
    public partial class MessageWindow
    {
        internal Message Message { get; set; }
        public MessageWindow(Message message)
        {
            Message = message;
            InitializeComponent();
            LblHeader.Text = message.Header;
            LblBody.Text = message.Body;
            LblDate.Text = message.PostTime.ToString(Constants.Format.MessageTimeFormat);
            // Both a URL and a display name are required; otherwise the hyperlink keeps its markup
            // content and gets no navigation handler.
            if (!string.IsNullOrEmpty(message.Url) && !string.IsNullOrEmpty(message.UrlName))
            {
                var hyperlinkRun = new Run(Message.UrlName);
                Hyperlink.Inlines.Clear();
                Hyperlink.Inlines.Add(hyperlinkRun);
                // The Uri constructor throws on a string that is not a valid absolute URI.
                Hyperlink.NavigateUri = new Uri(message.Url);
                Hyperlink.RequestNavigate += Link_OnRequestNavigate;
            }
            ContentRendered += MessageWindow_ContentRendered;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void MessageWindow_ContentRendered(object sender, EventArgs e)
        {
            // Both measured heights are added to the designed Height, so long text enlarges the
            // window instead of being clipped.
            Height += LblBody.ActualHeight;
            Height += LblHeader.ActualHeight;
        }

        private void Link_OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // UseShellExecute lets the system open the URL with its default handler. Handled stops
            // WPF from navigating on its own.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            e.Handled = true;
        }
    }
}
