/*
 * Modal confirmation with a header and an optional message; Yes and No set DialogResult to true or
 * false and close. After render the window grows by the message's height, and it can be dragged by
 * its background.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Application = System.Windows.Application;
using Grid = System.Windows.Controls.Grid;
using Panel = System.Windows.Controls.Panel;

namespace DRANOVAN.Scanner.Elements.Windows
{
    /// <summary>
    /// Interaction logic for DialogYesNo.xaml
    /// </summary>
    public partial class DialogYesNo : Window
    {
        public DialogYesNo(string header, string message)
        {
            Initialize(header, message);
        }

        private void Initialize(string header, string message)
        {
            InitializeComponent();
            LblHeader.Text = header;
            // A collapsed label has an ActualHeight of zero, so the window keeps its designed
            // height when there is no message.
            if (String.IsNullOrEmpty(message)) LblNotification.Visibility = Visibility.Collapsed;
            else LblNotification.Text = message;
            ContentRendered += DialogYesNo_ContentRendered;
        }

        private void DialogYesNo_ContentRendered(object sender, EventArgs e)
        {
            // ActualHeight is only known after layout, which is why resizing waits for
            // ContentRendered.
            Height += LblNotification.ActualHeight;
        }

        private void Background_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void BtnYes_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void BtnNo_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
