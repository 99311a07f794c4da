/*
 * Plots one data entry as a four-point chart. Initialize builds two lists from the entry: band
 * values for each period, and the entry's price repeated at each point. It then sets up the axes
 * and grids and binds the lists through SetChartVals. Update later rebinds those same lists and
 * hides the spinner that Initialize showed. Initialize has to run before Update, because
 * SetChartVals reads the lists that Initialize creates.
 */
namespace DRANOVAN.Scanner.Elements.CustomControls
{
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    using AmCharts.Windows;
    using AmCharts.Windows.Primitives;
    using AmCharts.Windows.XY;

    using Code.Data.Charts;
    using Code.Data.Main;

    using Windows;

    using System.Windows.Markup;

    /// <summary>
    /// Interaction logic for CardChartLandscape.xaml
    /// </summary>
    public partial class CardChartLandscape : UserControl
    {
        private bool isUpdating;

        internal ScannerWindow MainWindow { get; set; }

        internal List<ChartBulletData> SourceList { get; set; }
        internal List<ChartPriceData> PriceList { get; set; }

        public CardChartLandscape()
        {
            this.InitializeComponent();
        }

        public void Update()
        {
            try
            {
                // The flag makes a call that arrives while another is still running do nothing. It
                // is cleared after the values are set and the spinner is hidden, or when that fails,
                // so the next call draws again.
                if (!this.isUpdating)
                {
                    this.isUpdating = true;
                    this.SetChartVals();
                    this.LoadingSpinner.HideSpinner();
                    this.isUpdating = false;
                }
            }
            catch
            {
                // The exception is swallowed. If SetChartVals threw, HideSpinner was never
                // reached.
                this.isUpdating = false;
            }
        }

        internal void Initialize(ScannerWindow mainWindow, DataEntry entry)
        {
            this.LoadingSpinner.ShowSpinner();
            this.MainWindow = mainWindow;
            // Indexes 1 to 4 run from weekly to 60 in the same order as the four x-axis labels.
            // Every graph plots Index as its X value, so each band lines up under its label.
            this.SourceList = new List<ChartBulletData> {
                new ChartBulletData (1, entry.InfoWeekly),
                new ChartBulletData (2, entry.InfoDaily),
                new ChartBulletData (3, entry.Info240),
                new ChartBulletData (4, entry.Info60)
            };
            // Every index carries the same entry.Price, so the price graph draws a flat line
            // across all four periods that can be read against the bands.
            this.PriceList = new List<ChartPriceData> {
                new ChartPriceData(1, entry.Price),
                new ChartPriceData(2, entry.Price),
                new ChartPriceData(3, entry.Price),
                new ChartPriceData(4, entry.Price)
            };
            ValueGrid xGrid = new ValueGrid
            {
                CountHint = 12,
                Visibility = Visibility.Visible
            };
            ValueGrid yGrid = new ValueGrid
            {
                Visibility = Visibility.Visible
            };
            CoordinateAxis xAxis = new CoordinateAxis
            {
                Stroke = (System.Windows.Media.SolidColorBrush)Application.Current.Resources["PrimaryHueMidBrush"],
                ValuesForeground = (System.Windows.Media.SolidColorBrush)Application.Current.Resources["PrimaryHueLightBrush"],
                ValuesFrequency = 2,
                SkipFirstValue = true,
                XValuesArray = new string[] { "Weekly", "Daily", "240", "60" },
                ValueType = ValueTypes.Custom
            };
            CoordinateAxis yAxis = new CoordinateAxis
            {
                Stroke = (System.Windows.Media.SolidColorBrush)Application.Current.Resources["PrimaryHueMidBrush"],
                ValuesForeground = (System.Windows.Media.SolidColorBrush)Application.Current.Resources["PrimaryHueLightBrush"]
            };
            this.Chart.XAxis = xAxis;
            this.Chart.YAxis = yAxis;
            this.Chart.YGrid = yGrid;
            this.Chart.XGrid = xGrid;

            
            // The spinner shown at the start stays visible after this point; only Update hides it.
            this.SetChartVals();
            this.Chart.Refresh();
        }

        private void SetChartVals()
        {
            // Every source is cleared before any is reassigned. This makes the bindings below
            // fresh assignments, even though Update reuses the same list instances each time.
            this.GraphPrice.DataItemsSource = null;
            this.GraphTop.DataItemsSource = null;
            this.GraphCenter.DataItemsSource = null;
            this.GraphNewBoxBot.DataItemsSource = null;
            this.GraphNewBoxTop.DataItemsSource = null;
            this.GraphNewBoxCtr.DataItemsSource = null;
            this.GraphBottom.DataItemsSource = null;
            
            this.GraphPrice.DataItemsSource = this.PriceList;
            this.GraphPrice.YMemberPath = "Price";
            this.GraphPrice.XMemberPath = "Index";

            // Y is read through the nested path PeriodInfo.Top and X through Index. The three band
            // graphs therefore share the same four points and differ only in which field they
            // plot.
            this.GraphTop.DataItemsSource = this.SourceList;
            this.GraphTop.YMemberPath = "PeriodInfo.Top";
            this.GraphTop.XMemberPath = "Index";
            this.GraphTop.ValueMemberPath = "Value";

            this.GraphCenter.DataItemsSource = this.SourceList;
            this.GraphCenter.YMemberPath = "PeriodInfo.Center";
            this.GraphCenter.XMemberPath = "Index";
            this.GraphCenter.ValueMemberPath = "Value";
            
            
            this.GraphBottom.DataItemsSource = this.SourceList;
            this.GraphBottom.YMemberPath = "PeriodInfo.Bottom";
            this.GraphBottom.XMemberPath = "Index";
            this.GraphBottom.ValueMemberPath = "Value";


            // Redraws the chart once all graphs have been rebound, so both Initialize and Update
            // end with a refreshed chart.
            this.Chart.Refresh();
        }
    }
}
