using System;
using System.Windows;
using DRANOVAN.Scanner.Elements.Code.Data.Main;

namespace DRANOVAN.Scanner.Elements.Windows
{
    /// <summary>
    /// Box landscape of one instrument: top, centre and bottom per timeframe and the price.
    /// </summary>
    public partial class ChartLandscapeWindow
    {
        private readonly ScannerWindow mainWindow;

        internal DataEntry Data { get; set; }

        public ChartLandscapeWindow(ScannerWindow mainWindow, DataEntry data)
        {
            this.mainWindow = mainWindow;
            Data = data;
            InitializeComponent();
            Loaded += OnLoaded;
            Closed += OnClosed;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            mainWindow.OpenCharts.Add(this);
            UpdateChart();
        }

        private void OnClosed(object sender, EventArgs e)
        {
            mainWindow.OpenCharts.Remove(this);
        }

        /// <summary>
        /// Without an entry, as for a symbol no longer listed, the card keeps what it shows.
        /// </summary>
        internal void UpdateChart()
        {
            if (Data == null)
                return;

            Title = Data.Symbol;
            ChartLandscape.Initialize(mainWindow, Data);
            ChartLandscape.Update();
        }
    }
}
