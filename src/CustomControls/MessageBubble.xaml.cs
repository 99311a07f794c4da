/*
 * Shows one message as a clickable preview bubble. The constructor fills the header, a shortened
 * body and the formatted post time, then colours the header by the message's category. A click on
 * the border opens a MessageWindow for the same Message, owned by the ScannerWindow passed into
 * the constructor.
 */
using DRANOVAN.Scanner.Elements.Code.Data.Main;
using DRANOVAN.Scanner.Elements.Code.Helpers;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.Windows.Input;
using DRANOVAN.Scanner.Elements.Windows;
using Colors = DRANOVAN.Scanner.Elements.Code.Helpers.Constants.Colors;

namespace DRANOVAN.Scanner.Elements.CustomControls
{
    public partial class MessageBubble : UserControl
    {
        private readonly ScannerWindow mainWindow;

        internal Message Message { get; set; }

        #region Init Functions

        public MessageBubble(ScannerWindow mainWindow, Message message)
        {
            this.mainWindow = mainWindow;
            InitializeComponent();

            Message = message;

            LblHeader.Text = Message.Header;
            // Bodies longer than 220 characters are cut to their first 220, so a 300-character
            // body shows characters 0 to 219; shorter bodies are shown whole, and both cases get
            // the same trailing text.
            if (Message.Body.Length > 220)
            {
                LblBody.Text = string.Format("{0}... Click to read full message...", Message.Body.Substring(0, 220));
            }
            else
            {
                LblBody.Text = string.Format("{0}... Click to read full message...", Message.Body);
            }
            LblDate.Text = Message.PostTime.ToString(Constants.Format.MessageTimeFormat);
            ResetColor();
        }
        #endregion

        #region Internal Functions

        private void ResetColor()
        {
            // The category is lower-cased before matching, so "Market Movers" and "MARKET MOVERS"
            // get the same colour; a category matching none of the four cases leaves the header
            // foreground unchanged.
            switch (Message.Category.ToLower())
            {
                case "market movers":
                    LblHeader.Foreground = new SolidColorBrush(Colors.MessageMarketMovers);
                    break;

                case "technical updates":
                    LblHeader.Foreground = new SolidColorBrush(Colors.MessageTechUpdates);
                    break;

                case "learning opportunities":
                    LblHeader.Foreground = new SolidColorBrush(Colors.MessageLearningOpportunities);
                    break;

                case "misc announcements":
                    LblHeader.Foreground = new SolidColorBrush(Colors.MessageMisc);
                    break;
            }
        }
        #endregion

        private void Border_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var msgWindow = new MessageWindow(Message);
            // Owner is set before Show, so the message window is tied to the scanner window,
            // staying above it and minimising with it.
            msgWindow.Owner = mainWindow;
            msgWindow.Show();
        }
    }
}
