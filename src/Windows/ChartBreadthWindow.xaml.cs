/*
 * Shows one exchange's breadth history in one timeframe as three graphs, with the current
 * percentages as labels. The window adds itself to the main window's OpenCharts once loaded and
 * removes itself when closed. UpdateChartInfo picks the current period and the history list that
 * match Timeframe, then fills the labels and graphs. History is never null, because the
 * HistoricalBreadth setter puts an empty one for exchangeIndex in place of null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DRANOVAN.Scanner.Elements.Code.Data.Breadth;
using DRANOVAN.Scanner.Elements.Code.Helpers;

namespace DRANOVAN.Scanner.Elements.Windows
{
    /// <summary>
    /// Breadth history of one exchange in one timeframe ("Weekly", "Daily", "240" or "60"): the
    /// shares above, between and below the box over time, with the current values above them.
    /// </summary>
    public partial class ChartBreadthWindow
    {
        private readonly ScannerWindow mainWindow;
        private readonly int exchangeIndex;
        private HistoricalBreadth historicalBreadth;

        internal ExchangeCurrentBreadthData CurrentBreadthData { get; set; }
        internal string Timeframe { get; private set; }

        /// <summary>
        /// While the history is not loaded an empty one for the same exchange is kept, so its
        /// ExchangeIndex can still be read.
        /// </summary>
        internal HistoricalBreadth HistoricalBreadth
        {
            get { return historicalBreadth; }
            set { historicalBreadth = value ?? new HistoricalBreadth(null, null, null, null, exchangeIndex); }
        }

        /// <summary>
        /// The exchange index comes from the history when there is one, otherwise from the current
        /// breadth's Index. The chained constructor runs first and leaves an empty placeholder,
        /// which the given history then replaces.
        /// </summary>
        public ChartBreadthWindow(ScannerWindow mainWindow, HistoricalBreadth metrics, ExchangeCurrentBreadthData current, string timeframe)
            : this(mainWindow, metrics != null ? metrics.ExchangeIndex : current.Index, current, timeframe)
        {
            HistoricalBreadth = metrics;
        }

        public ChartBreadthWindow(ScannerWindow mainWindow, int exchangeIndex, ExchangeCurrentBreadthData current, string timeframe)
        {
            this.mainWindow = mainWindow;
            // This must be set before HistoricalBreadth below, because the setter builds its empty
            // placeholder from exchangeIndex.
            this.exchangeIndex = exchangeIndex;
            CurrentBreadthData = current;
            HistoricalBreadth = null;
            Timeframe = timeframe;
            InitializeComponent();
            Loaded += OnLoaded;
            Closed += OnClosed;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The first draw happens here rather than in the constructor, so it runs only for a
            // window that is actually shown.
            mainWindow.OpenCharts.Add(this);
            UpdateChartInfo();
        }

        private void OnClosed(object sender, EventArgs e)
        {
            mainWindow.OpenCharts.Remove(this);
        }

        internal void UpdateChartInfo()
        {
            ExchangeCurrentBreadthPeriodInfo period = null;
            List<HistoricalBreadthEntry> history = null;
            // Any other timeframe text leaves period and history null. The labels then keep their
            // text and the graphs get an empty list.
            switch (Timeframe)
            {
                case "Weekly":
                    period = CurrentBreadthData?.Weekly;
                    history = HistoricalBreadth.MetricsWeeklyList;
                    break;
                case "Daily":
                    period = CurrentBreadthData?.Daily;
                    history = HistoricalBreadth.MetricsDailyList;
                    break;
                case "240":
                    period = CurrentBreadthData?.Minutes240;
                    history = HistoricalBreadth.Metrics240List;
                    break;
                case "60":
                    period = CurrentBreadthData?.Minutes60;
                    history = HistoricalBreadth.Metrics60List;
                    break;
            }

            if (CurrentBreadthData != null)
                Title = $"{CurrentBreadthData.UserFriendlyTitle} Breadth - {Timeframe}";

            // Without current breadth for this timeframe, the labels keep their previous values.
            if (period != null)
            {
                // The value is rounded to two places, so 37.456 shows as "Above: 37.46 %".
                LblAbove.Text = $"Above: {Math.Round(period.AbovePercent, 2)} %";
                LblBetween.Text = $"Between: {Math.Round(period.InsidePercent, 2)} %";
                LblBelow.Text = $"Below: {Math.Round(period.BelowPercent, 2)} %";
            }

            // The newest HistoricalEntriesCount entries, oldest first.
            var entries = (history ?? new List<HistoricalBreadthEntry>()).OrderBy(x => x.Date)
                .TakeLast(Constants.Application.HistoricalEntriesCount).ToList();
            // All three graphs read the same list, each plotting its own share from the same
            // entries.
            GraphAbove.DataItemsSource = entries;
            GraphBetween.DataItemsSource = entries;
            GraphBelow.DataItemsSource = entries;
            Chart.Refresh();
        }
    }
}
