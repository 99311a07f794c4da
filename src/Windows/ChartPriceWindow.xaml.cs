using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using log4net;
using DRANOVAN.Scanner.Elements.Code.Data.Charts;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Helpers;

namespace DRANOVAN.Scanner.Elements.Windows
{
    /// <summary>
    /// Price bars and box lines of one symbol in one timeframe, reloaded every minute.
    /// </summary>
    public partial class ChartPriceWindow
    {
        private static readonly ILog log = LogHelper.GetLogger();

        private readonly ScannerWindow mainWindow;
        private readonly BackgroundWorker priceChartWorker = new BackgroundWorker();
        private readonly ChartPriceDataCollection dataCollection = new ChartPriceDataCollection();

        internal string Symbol { get; private set; }
        internal Timeframes Timeframe { get; private set; }

        /// <summary>
        /// The timeframe names the price data request expects.
        /// </summary>
        private string TimeframeString
        {
            get
            {
                switch (Timeframe)
                {
                    case Timeframes.Weekly:     return "Weekly";
                    case Timeframes.Daily:      return "Daily";
                    case Timeframes.Minutes240: return "240";
                    case Timeframes.Minutes60:  return "60";
                    default:                    return "";
                }
            }
        }

        public ChartPriceWindow(ScannerWindow mainWindow, string symbol, Timeframes timeframe)
        {
            this.mainWindow = mainWindow;
            Symbol = symbol;
            Timeframe = timeframe;
            InitializeComponent();
            Title = $"{Symbol} - {TimeframeString}";

            // The card's own timeframe list drives the side panel of the scanner or matrix grid,
            // while this window keeps the timeframe it was opened with.
            PriceChart.LBTimeframe.Visibility = Visibility.Collapsed;

            priceChartWorker.DoWork += WorkerOnDoWork;
            priceChartWorker.RunWorkerCompleted += WorkerOnRunWorkerCompleted;
            Loaded += OnLoaded;
            Closed += OnClosed;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            mainWindow.OpenCharts.Add(this);
            UpdateChartInfo();
        }

        private void OnClosed(object sender, EventArgs e)
        {
            mainWindow.OpenCharts.Remove(this);
        }

        /// <summary>
        /// A request made while a fetch is still running is dropped; the next minute asks again.
        /// </summary>
        internal void UpdateChartInfo()
        {
            if (!priceChartWorker.IsBusy)
            {
                LblOverlayText.Content = "Retrieving data...";
                LoadingOverlay.Visibility = Visibility.Visible;
                PriceChart.Visibility = Visibility.Hidden;

                priceChartWorker.RunWorkerAsync();
            }
        }

        private void WorkerOnDoWork(object sender, DoWorkEventArgs e)
        {
            dataCollection.Data = mainWindow.DataProvider.GetPriceChartData(Symbol, TimeframeString)
                .OrderBy(x => x.Date).ToList();
        }

        private void WorkerOnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
                log.Error(e.Error);

            if (e.Error == null && dataCollection.Data.Count > 0)
            {
                PriceChart.Visibility = Visibility.Visible;
                LoadingOverlay.Visibility = Visibility.Collapsed;

                // Same precision rule as the grids' side panel: five, four or three decimals for
                // currencies and the listed exceptions, otherwise two.
                var entry = mainWindow.DataProvider.DataList.FirstOrDefault(x => x.Symbol == Symbol);
                var fiveDecimalPlaces = (entry != null && entry.Type == "CURNCY") || Constants.Application.SymbolExceptions5Decimals.Contains(Symbol);
                var fourDecimalPlaces = Constants.Application.SymbolExceptions4Decimals.Contains(Symbol);
                var threeDecimalPlaces = Constants.Application.SymbolExceptions3Decimals.Contains(Symbol);
                var numDecPlaces = fiveDecimalPlaces ? 5 : fourDecimalPlaces ? 4 : threeDecimalPlaces ? 3 : 2;

                PriceChart.SetData(Symbol, dataCollection, numDecPlaces);

                // Shows the last 40 records unless the user's own zoom or scroll is kept.
                PriceChart.SCXPriceChart.StockChartX.FirstVisibleRecord =
                    dataCollection.Data.Count < 40 ? 0 : dataCollection.Data.Count - 40;
                PriceChart.ReloadZoom();
            }
            else
            {
                LblOverlayText.Content = $"Currently there is no data available for {Symbol} - {TimeframeString}";
            }
        }
    }
}
