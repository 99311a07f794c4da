using System;
using System.Diagnostics;
using System.Windows;
using DRANOVAN.Scanner.Elements.Code.Helpers;

namespace DRANOVAN.Scanner.Elements.Windows
{
    /// <summary>
    /// Shows the time of the last data update and the program's version, and links the help
    /// document. The main window holds it in HelpWindow while it is open.
    /// </summary>
    public partial class HelpWindow : Window
    {
        private ScannerWindow mainWindow;

        public HelpWindow(ScannerWindow mainWindow, DateTime? lastUpdate)
        {
            InitializeComponent();
            this.mainWindow = mainWindow;
            SetLastUpdateTime(lastUpdate);
            LblVersion.Text = string.Format("Version: {0}", Constants.Application.GetVersion());
            Closed += OnClosed;
        }

        internal void SetLastUpdateTime(DateTime? lastUpdate)
        {
            LblLastUpdate.Text = string.Format("Last update: {0}", lastUpdate.HasValue ? lastUpdate.Value.ToString(Constants.Format.FullMonthTimeFormat) : "-");
        }

        private void OnClosed(object sender, EventArgs e)
        {
            mainWindow.HelpWindow = null;
        }

        private void HelpDocument_OnClick(object sender, RoutedEventArgs e)
        {
            Process.Start(new ProcessStartInfo(Constants.Paths.AboutDocUrl) { UseShellExecute = true });
        }

        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
