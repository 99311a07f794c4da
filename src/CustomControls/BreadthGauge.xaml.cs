/*
 * Shows one timeframe of an exchange's breadth on a gauge. InitGauge picks the period data and
 * date-sorted history for the timeframe named in Title, then sets the gauge's optimal and outer
 * ranges from the period's percentages and places the needle and dial text. A single left click
 * loads history through the main window when Metrics is empty, then opens a chart window if this
 * timeframe has entries. BreadthData and Title must be set before InitGauge runs, and
 * SetMainWindow must be called before the first click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DRANOVAN.Scanner.Elements.Code.Data.Breadth;
using DRANOVAN.Scanner.Elements.Windows;

namespace DRANOVAN.Scanner.Elements.CustomControls
{
    /// <summary>
    /// Interaction logic for BreadthGauge.xaml
    /// </summary>
    public partial class BreadthGauge
    {
        internal ExchangeCurrentBreadthData BreadthData { get; set; }
        internal HistoricalBreadth Metrics { get; set; }
        internal string Exchange { get; set; }
        internal int ExchangeIndex { get; set; }

        /// <summary>
        /// Registered under the name LblTimeframe. The setter copies the value into the timeframe
        /// label only when Title is assigned through this property; WPF bindings and direct
        /// SetValue calls skip the property wrapper.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("LblTimeframe", typeof(string), typeof(BreadthGauge), new PropertyMetadata(string.Empty));
        public string Title
        {
            get
            {
                return (string)GetValue(TitleProperty);
            }
            set
            {
                SetValue(TitleProperty, value);
                LblGaugeTimeframe.Content = Title;
            }
        }

        
        /// <summary>
        /// The constructor makes this object the gauge's DataContext, and InitGauge and
        /// ResetGaugeTo0 move the needle by writing its Value.
        /// </summary>
        public GaugeValue GaugeValue = new GaugeValue();
        public BreadthGauge()
        {
            InitializeComponent();

            gauge.DataContext = GaugeValue;
        }

        private DRANOVAN.Scanner.Elements.Windows.ScannerWindow mainWindow;
        internal void SetMainWindow(DRANOVAN.Scanner.Elements.Windows.ScannerWindow mainWindow)
        {
            this.mainWindow = mainWindow;
        }

        private List<HistoricalBreadthEntry> chartData;
        internal void InitGauge()
        {
            ExchangeCurrentBreadthPeriodInfo period = null;
            // Any Title other than these four cases leaves period null, so the range step below
            // throws a NullReferenceException. If Metrics is null, chartData keeps whatever value
            // it had before.
            switch (Title)
            {
                case "Weekly":
                    period = BreadthData.Weekly;
                    if (Metrics != null)
                        chartData = Metrics.MetricsWeeklyList.OrderBy(x => x.Date).ToList();
                    break;

                case "Daily":
                    period = BreadthData.Daily;
                    if (Metrics != null)
                        chartData = Metrics.MetricsDailyList.OrderBy(x => x.Date).ToList();
                    break;

                case "240":
                    period = BreadthData.Minutes240;
                    if (Metrics != null)
                        chartData = Metrics.Metrics240List.OrderBy(x => x.Date).ToList();

                    break;

                case "60":
                    period = BreadthData.Minutes60;
                    if (Metrics != null)
                        chartData = Metrics.Metrics60List.OrderBy(x => x.Date).ToList();
                    break;
            }

            // The gauge is narrowed by the new-box margins, and then the optimal range is cut in
            // from each end. With MinValue 0, MaxValue 100 and both margins 10, the box is 10 to
            // 90 and xRange is 80. BelowPercent 25 puts the start at 30, and AbovePercent 50 puts
            // the end at 50.
            double boxBelowPercent = gauge.MinValue + period.NewBoxBelowPercent;
            double boxAbovePercent = gauge.MaxValue - period.NewBoxAbovePercent;
            double xRange = boxAbovePercent - boxBelowPercent;

            double belowStartValue = boxBelowPercent + (xRange * period.BelowPercent / 100);
            double aboveStartValue = boxAbovePercent - (xRange * period.AbovePercent / 100);

            gauge.OptimalRangeStartValue = belowStartValue;
            gauge.OptimalRangeEndValue = aboveStartValue;


            gauge.AboveOptimalRangeStartValue = boxAbovePercent;
            gauge.BelowOptimalRangeEndValue = boxBelowPercent;

            double percent;
            double needleValue;
            double minX;
            string dialText;
            // Counts are compared, not percentages. With the numbers above, the needle is 40 * 25
            // / 100 + 50 = 60 and the dial shows 25 %. In the else branch xRange is negative, so
            // the needle moves down from belowStartValue and the dial shows a negative number.
            if (period.Above >= period.Below)
            {
                percent = period.AbovePercent - period.BelowPercent;
                minX = aboveStartValue;
                xRange = boxAbovePercent - aboveStartValue;
                dialText = Math.Round(percent, 2).ToString();
            }
            else
            {
                percent = period.BelowPercent - period.AbovePercent;
                minX = belowStartValue;
                xRange = boxBelowPercent - belowStartValue;
                dialText = (Math.Round(percent * (-1), 2)).ToString();
            }

            needleValue = xRange * percent / 100;
            needleValue = needleValue + minX;
            GaugeValue.Value = needleValue;
            gauge.DialText = dialText + " %";

            // Forces a layout pass so the new ranges and needle position are applied at once.
            gauge.UpdateLayout();
        }

        internal void ResetGaugeTo0()
        {
            // Moves only the needle. The ranges and the dial text from the last InitGauge call
            // stay as they were.
            GaugeValue.Value = 0;
            gauge.UpdateLayout();
        }

        private void Gauge_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount < 2 && e.LeftButton == MouseButtonState.Pressed)
            {
                bool historyLoaded = true;
                if (Metrics == null)
                {
                    historyLoaded = mainWindow.PageScanner.Ribbon.SectionBreadth.PopulateGaugesHistoricalData();

                    // That fills only the scanner ribbon's gauges, so this gauge takes its own
                    // exchange's history.
                    if (historyLoaded)
                        Metrics = mainWindow.DataProvider.ExchangeMetrics.SingleOrDefault(x => x.ExchangeIndex == ExchangeIndex);
                }

                // Runs InitGauge to fill chartData once history is present. This also recalculates
                // the ranges and the needle.
                if (chartData == null && Metrics != null)
                    InitGauge();

                // chartData only tells whether this timeframe has history; the window reads Metrics.
                if (historyLoaded && chartData != null && chartData.Count > 0)
                {
                    // Setting Owner to the main window keeps the chart window tied to it.
                    new ChartBreadthWindow(mainWindow, Metrics, BreadthData, Title) { Owner = mainWindow }.Show();
                }
            }
        }

    }



}
