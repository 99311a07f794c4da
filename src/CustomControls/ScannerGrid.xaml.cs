/*
 * Shows scanner rows in a filtered, ordered data grid, and a side panel for one selected row with
 * its text paragraphs, a four-timeframe landscape chart and a price chart that is fetched on a
 * background worker. Loaded creates the chart data collection, and Initialize then copies the
 * provider's rows, resets the sort icons, filters and orders the grid, and fills the panel for a
 * default symbol; Update later repeats the copy and refresh with new provider data. Filtering runs
 * through the "DataSource" view's filter handler, which reads the page's filter conditions.
 * Ordering replaces DataList with a sorted copy and rebinds it. ActiveSymbol, ActiveItem,
 * Timeframe and processedSymbol are shared by the grid events, the panel code and the worker
 * callbacks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using AmCharts.Windows.Primitives;
using AmCharts.Windows.XY;
using log4net;
using MoreLinq;
using Newtonsoft.Json;
using DRANOVAN.Scanner.Elements.Code.Data.Charts;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Data.Filtering;
using DRANOVAN.Scanner.Elements.Code.Data.Main;
using DRANOVAN.Scanner.Elements.Code.Helpers;
using DRANOVAN.Scanner.Elements.Windows;

namespace DRANOVAN.Scanner.Elements.CustomControls
{
    /// <summary>
    /// Interaction logic for ScannerGrid.xaml
    /// </summary>
    public partial class ScannerGrid
    {
        private static readonly ILog log = LogHelper.GetLogger();
        /// <summary>
        /// The list bound to the grid. OrderGrid replaces it with a new sorted list on every filter
        /// pass, so a reference taken earlier may no longer be the bound list.
        /// </summary>
        public List<DataEntry> DataList { get; private set; }
        /// <summary>
        /// A second copy of the provider rows, taken in provider order at Initialize and Update.
        /// Reordering DataList does not touch it, and ResetGrid binds it.
        /// </summary>
        internal List<DataEntry> InitialDataList { get; set; }
        /// <summary>
        /// Set to the current Eastern time at Initialize. In Update it comes from the newest row
        /// timestamp shifted by the local base UTC offset, which does not include daylight saving.
        /// </summary>
        public DateTime? LastDataUpdate { get; set; }
        private ScannerWindow mainWindow;
        private PageScanner pageScanner;
        /// <summary>
        /// Created in OnLoaded and used as the DataContext. The price worker writes its Data, so
        /// Loaded must have fired before the first fetch.
        /// </summary>
        internal ChartPriceDataCollection DataCollection { get; set; }
        internal BackgroundWorker PriceChartWorker { get; set; }
        /// <summary>
        /// Read through TimeframeString when the worker asks the provider for price data and when
        /// the panel shows a "no data" message.
        /// </summary>
        internal Timeframes Timeframe { get; set; }
        /// <summary>
        /// The row shown in the side panel. It is looked up again by ActiveSymbol whenever DataList
        /// is replaced, because the symbol string stays valid when the list changes.
        /// </summary>
        internal DataEntry ActiveItem { get; set; }
        internal string ActiveSymbol { get; set; }
        /// <summary>
        /// Maps the timeframe to the string that the provider, the price chart and the landscape
        /// axis labels use; for example, Minutes240 gives "240". Any value not listed, such as
        /// NULL, gives an empty string.
        /// </summary>
        internal string TimeframeString
        {
            get
            {
                switch (Timeframe)
                {
                    case Timeframes.Weekly:
                        return "Weekly";
                    case Timeframes.Daily:
                        return "Daily";
                    case Timeframes.Minutes240:
                        return "240";
                    case Timeframes.Minutes60:
                        return "60";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The row whose paragraph popup is open. Update reads its Symbol to set ParagraphOpen on
        /// the matching row of the refreshed list.
        /// </summary>
        internal DataEntry OpenSymbolParagraph;
        internal DataEntry landscapeChart;

        /// <summary>
        /// True from construction until the end of Initialize. UpdateChartInfo does nothing while
        /// it is set, so no price fetch starts before the grid and worker exist.
        /// </summary>
        private bool isInitializing;
        // pour eviter plusieurs appels à l'api de la part du chart
        private string processedSymbol;

        public ScannerGrid()
        {
            isInitializing = true;
            this.InitializeComponent();
            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            DataCollection = new ChartPriceDataCollection();
            this.DataContext = DataCollection;
        }

        /// <summary>
        /// Must run after Loaded, because PopulateInitialCharts can start the worker, which fills
        /// DataCollection. The steps run in order: copy the data, bind it, reset the icons, filter
        /// and order, build the worker and the landscape axes, clear isInitializing, then fill the
        /// panel.
        /// </summary>
        internal void Initialize(ScannerWindow mainWindow)
        {
            this.mainWindow = mainWindow;
            this.pageScanner = this.mainWindow.PageScanner;

            if (this.mainWindow.DataProvider.DataList != null)
            {
                // The two lists are separate copies, so OrderGrid can replace DataList without
                // changing InitialDataList.
                this.DataList = new List<DataEntry>(this.mainWindow.DataProvider.DataList);
                this.InitialDataList = new List<DataEntry>(this.mainWindow.DataProvider.DataList);
                this.LastDataUpdate = TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, "Eastern Standard Time");

                var dataSource = (CollectionViewSource)FindResource("DataSource");
                dataSource.Source = this.DataList;
            }

            // No column is sorted yet, so all four header icons start with the neutral image.
            BitmapImage imageOrderNo = new BitmapImage(new Uri(Constants.Images.OrderNo));

            Image imageSortWeekly = DataGrid.FindVisualChildByName<Image>("ImgWeeklySort");
            Image imageSortDaily = DataGrid.FindVisualChildByName<Image>("ImgDailySort");
            Image imageSort240 = DataGrid.FindVisualChildByName<Image>("Img240Sort");
            Image imageSort60 = DataGrid.FindVisualChildByName<Image>("Img60Sort");

            imageSortWeekly.Source = imageOrderNo;
            imageSortDaily.Source = imageOrderNo;
            imageSort240.Source = imageOrderNo;
            imageSort60.Source = imageOrderNo;

            // Reruns the filter on every row, then orders the result by the current OrderColumn
            // and rebinds it.
            FilterGrid();
            InitializeChartPrice();
            InitializeChartLandscape();

            isInitializing = false;
            PopulateInitialCharts();
        }

        /// <summary>
        /// Sets up the price chart, chooses the row for the side panel and fills the panel.
        /// SingleOrDefault throws if the default symbol appears on more than one row.
        /// </summary>
        private void PopulateInitialCharts()
        {
            PriceChart.Initialize(mainWindow, false);

            ActiveSymbol = "AAPL";
            // Prefers this default symbol, then falls back to the first row. With an empty list
            // ActiveItem stays null and the panel is left empty.
            var activeItem = DataList.SingleOrDefault(x => x.Symbol == ActiveSymbol);
            if (activeItem == null)
            {
                activeItem = DataList.FirstOrDefault();
                if (activeItem != null)
                {
                    ActiveSymbol = activeItem.Symbol;
                }
            }
            ActiveItem = activeItem;

            if (ActiveItem != null)
                PopulateChartsPanel();
        }

        /// <summary>
        /// Builds the worker that loads price data. The worker's DoWork and completion handlers
        /// carry the fetch and the display. Timeframe starts as Daily, so the first fetch asks for
        /// "Daily".
        /// </summary>
        internal void InitializeChartPrice()
        {
            PriceChartWorker = new BackgroundWorker();
            PriceChartWorker.DoWork += WorkerOnDoWork;
            PriceChartWorker.RunWorkerCompleted += WorkerOnRunWorkerCompleted;
            PriceChartWorker.WorkerSupportsCancellation = true;

            var chartTypeList = new List<CheckComboBoxItem>();
            chartTypeList.Add(new CheckComboBoxItem("Candlestick", "1"));
            chartTypeList.Add(new CheckComboBoxItem("Bar", "2"));


            Timeframe = Timeframes.Daily;
        }

        /// <summary>
        /// Sets up the landscape chart axes. The x axis labels the four timeframes, which match the
        /// indices 1 to 4 that PopulateChartsPanelLandscape assigns. The legend is removed.
        /// </summary>
        private void InitializeChartLandscape()
        {
            ValueGrid xGrid = new ValueGrid()
            {
                CountHint = 12,
                Visibility = Visibility.Visible
            };
            ValueGrid yGrid = new ValueGrid()
            {
                Visibility = Visibility.Visible
            };
            CoordinateAxis xAxis = new CoordinateAxis()
            {
                Stroke = new SolidColorBrush(Constants.Colors.LightGrey),
                ValuesFrequency = 2,
                SkipFirstValue = true,
                XValuesArray = new string[] { "Weekly", "Daily", "240", "60" },
                ValueType = ValueTypes.Mode
            };
            CoordinateAxis yAxis = new CoordinateAxis()
            {
                Stroke = new SolidColorBrush(Constants.Colors.LightGrey)
            };

            LandscapeChart.XAxis = xAxis;
            LandscapeChart.YAxis = yAxis;
            LandscapeChart.YGrid = yGrid;
            LandscapeChart.XGrid = xGrid;
            LandscapeChart.Legend = null;

            LandscapeChart.Refresh();
        }

        /// <summary>
        /// Reloads the rows from the provider and keeps the current selection by symbol. ActiveItem
        /// is resolved before FilterGrid reorders the list, and ordering keeps the same row
        /// objects, so the resolved row stays valid. It ends with a new price fetch through
        /// UpdateChartInfo and, when a row is active, redraws the paragraphs and landscape chart.
        /// </summary>
        internal void Update()
        {
            DataList = new List<DataEntry>(mainWindow.DataProvider.DataList);
            ActiveItem = DataList.SingleOrDefault(x => x.Symbol == ActiveSymbol);
            InitialDataList = new List<DataEntry>(mainWindow.DataProvider.DataList);
            LastDataUpdate = DataList.Max(x => x.Timestamp);
            // Max gives null only when no timestamp is present, and then no offset is added.
            if(LastDataUpdate!=null)
            LastDataUpdate = LastDataUpdate.Value.Add(TimeZoneInfo.Local.BaseUtcOffset);

            if (OpenSymbolParagraph != null)
            {
                // A symbol missing from the refreshed data has no paragraph to open. A duplicated
                // symbol throws.
                var item = DataList.SingleOrDefault(x => x.Symbol == OpenSymbolParagraph.Symbol);
                if (item != null)
                    item.ParagraphOpen = true;
            }

            // FilterGrid rebinds the sorted list again right after this, so this binding is what
            // the filter refresh runs on.
            var dataSource = (CollectionViewSource)FindResource("DataSource");
            dataSource.Source = DataList;
            FilterGrid();
            
            // With ActiveItem already set, this only starts the price fetch, unless the worker is
            // still busy.
            UpdateChartInfo();
            if (ActiveItem != null)
            {
                PopulateChartsPanelDRANOVANSays();
                PopulateChartsPanelLandscape();
            }
        }

        /// <summary>
        /// Binds InitialDataList and refreshes the filter. OrderGrid, called inside FilterGrid,
        /// then binds DataList sorted by the unchanged OrderColumn. OrderColumn is not changed
        /// here; only the icons go back to neutral.
        /// </summary>
        internal void ResetGrid()
        {
            // Reset Sorting

            var dataSource = (CollectionViewSource)FindResource("DataSource");
            dataSource.Source = InitialDataList;
            FilterGrid();

            try
            {
                BitmapImage imageOrderNo = new BitmapImage(new Uri(Constants.Images.OrderNo));

                Image imageSortWeekly = DataGrid.FindVisualChildByName<Image>("ImgWeeklySort");
                Image imageSortDaily = DataGrid.FindVisualChildByName<Image>("ImgDailySort");
                Image imageSort240 = DataGrid.FindVisualChildByName<Image>("Img240Sort");
                Image imageSort60 = DataGrid.FindVisualChildByName<Image>("Img60Sort");

                imageSortWeekly.Source = imageOrderNo;
                imageSortDaily.Source = imageOrderNo;
                imageSort240.Source = imageOrderNo;
                imageSort60.Source = imageOrderNo;
            }
            catch (Exception e)
            {
                // The error goes to both the log4net logger and the application Logger, and the
                // grid stays as it was after FilterGrid.
                log.Error(e);
                Logger.GetInstance().LogError(e.ToString());
            }
        }

        /// <summary>
        /// Refresh runs DataSource_OnFilter on each row, which also sets each row's Index.
        /// OrderGrid then uses those Index values, so the two steps must run in this order.
        /// </summary>
        internal void FilterGrid()
        {
            CollectionViewSource.GetDefaultView(DataGrid.ItemsSource).Refresh();

            OrderGrid();
        }

        /// <summary>
        /// Sorts ascending by the chosen timeframe's Position and then by its Bars. With no column
        /// chosen, it sorts by the Index that the filter set and then by symbol. For example, an
        /// unordered row (Index -1) comes before an ordered row whose OriginalIndex is 3. An
        /// OrderColumn value not listed leaves the order as it is. Assigning Source builds a new
        /// view, so the filter runs again on the new list.
        /// </summary>
        private void OrderGrid()
        {
            switch (pageScanner.FilterConditions.OrderColumn)
            {
                case OrderableColumns.Weekly:
                    DataList = DataList.OrderBy(x => x.InfoWeekly.Position).ThenBy(x => x.InfoWeekly.Bars).ToList();
                    break;
                case OrderableColumns.Daily:
                    DataList = DataList.OrderBy(x => x.InfoDaily.Position).ThenBy(x => x.InfoDaily.Bars).ToList();
                    break;
                case OrderableColumns.Minutes240:
                    DataList = DataList.OrderBy(x => x.Info240.Position).ThenBy(x => x.Info240.Bars).ToList();
                    break;
                case OrderableColumns.Minutes60:
                    DataList = DataList.OrderBy(x => x.Info60.Position).ThenBy(x => x.Info60.Bars).ToList();
                    break;

                case OrderableColumns.NULL:
                    DataList = DataList.OrderBy(x => x.Index).ThenBy(x => x.Symbol).ToList();
                    break;
            }
            
            var dataSource = (CollectionViewSource)FindResource("DataSource");
            dataSource.Source = DataList;
        }

        /// <summary>
        /// Sets each row's Index as a side effect, either its OriginalIndex or -1, before deciding
        /// whether the row is shown. When any instrument filter exists, instrument matching
        /// replaces category matching. The checks short-circuit from left to right, so
        /// FilterInstruments can overwrite Index with the instrument's own Index.
        /// </summary>
        private void DataSource_OnFilter(object sender, FilterEventArgs e)
        {
            var entry = e.Item as DataEntry;

            if (entry != null)
                if (entry.IsOrdered)
                {
                    entry.Index = entry.OriginalIndex;
                }
                else
                {
                    entry.Index = -1;
                }

            if (pageScanner.FilterConditions.InstrumentFilters.Count > 0)
            {
                if (FilterInstruments(entry) && FilterSorting(entry) && FilterPrice(entry) && FilterNav(entry))
                {
                    e.Accepted = true;
                    return;
                }
            }
            else
            {
                if (FilterCategories(entry) && FilterSorting(entry) && FilterPrice(entry) && FilterNav(entry))
                {
                    e.Accepted = true;
                    return;
                }
            }

            e.Accepted = false;
        }

        /// <summary>
        /// Returns true on the first instrument whose Symbol equals the row's symbol, compared by
        /// case-sensitive string equality, and copies that instrument's Index onto the row. It
        /// returns false when the filter list is empty or the row is null.
        /// </summary>
        private bool FilterInstruments(DataEntry entry)
        {
            if(pageScanner.FilterConditions.InstrumentFilters.Count>0)
            {
                if (entry != null)
                {
                    foreach (var instrument in pageScanner.FilterConditions.InstrumentFilters)
                    {
                        if (instrument != null && entry.Symbol.Equals(instrument.Symbol))
                        {
                            entry.Index = instrument.Index;
                            return true;
                        }
                    }
                }
            }
            
            return false;
        }

        /// <summary>
        /// True when the row carries any selected category. With no category filters it returns
        /// false, so when neither instrument nor category filters are set, DataSource_OnFilter
        /// hides every row.
        /// </summary>
        private bool FilterCategories(DataEntry entry)
        {
            if(pageScanner.FilterConditions.CategoryFilters.Count>0)
            {
                if (entry != null)
                {
                    foreach (var category in pageScanner.FilterConditions.CategoryFilters)
                    {
                        if(entry.Categories.Contains(category))
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A slider at its end stops limiting the range: the minimum becomes 0 and the maximum
        /// becomes 999999999. Both bounds are exclusive. For example, with the slider at its
        /// minimum, a price of 0 is rejected and a price of 0.01 passes. A null price fails both
        /// comparisons and is rejected.
        /// </summary>
        internal bool FilterPrice(DataEntry entry)
        {
            var minPrice = pageScanner.FilterConditions.MinPrice;
            var maxPrice = pageScanner.FilterConditions.MaxPrice;

            if (minPrice == pageScanner.Ribbon.SectionSorting.SliderPrice.Minimum)
            {
                minPrice = 0;
            }

            if (maxPrice == pageScanner.Ribbon.SectionSorting.SliderPrice.Maximum)
            {
                maxPrice = 999999999;
            }

            if ((double?)entry.Price > minPrice &&
                (double?)entry.Price < maxPrice)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A row passes only when the navMAvs value of all four timeframes lies strictly between
        /// that timeframe's min and max. A value equal to either bound fails.
        /// </summary>
        internal bool FilterNav(DataEntry entry)
        {
            var minNavW = pageScanner.FilterConditions.MinNavW;
            var maxNavW = pageScanner.FilterConditions.MaxNavW;
            var minNavD = pageScanner.FilterConditions.MinNavD;
            var maxNavD = pageScanner.FilterConditions.MaxNavD;
            var minNav240 = pageScanner.FilterConditions.MinNav240;
            var maxNav240 = pageScanner.FilterConditions.MaxNav240;
            var minNav60 = pageScanner.FilterConditions.MinNav60;
            var maxNav60 = pageScanner.FilterConditions.MaxNav60;

            if (entry.InfoWeekly.navMAvs > minNavW && entry.InfoWeekly.navMAvs < maxNavW)
                if (entry.InfoDaily.navMAvs > minNavD && entry.InfoDaily.navMAvs < maxNavD)
                    if (entry.Info240.navMAvs > minNav240 && entry.Info240.navMAvs < maxNav240)
                        if (entry.Info60.navMAvs > minNav60 && entry.Info60.navMAvs < maxNav60)
                            return true;

            return false;
        }

        /// <summary>
        /// The sorting conditions are applied by the row itself.
        /// </summary>
        private bool FilterSorting(DataEntry entry)
        {
            var conditions = pageScanner.FilterConditions.SortingConditions;

            return entry.FilterSortingOld(conditions);
        }


        #region Button Click Events

        /// <summary>
        /// Brings forward an open landscape window for the same symbol, or opens a new one.
        /// SingleOrDefault throws if two open landscape windows share that symbol. Both the empty
        /// case and the no-match case create a new window.
        /// </summary>
        private void BtnChart_OnClick(object sender, RoutedEventArgs e)
        {
            var data = ((FrameworkElement)sender).DataContext as DataEntry;
            var activeCharts = mainWindow.OpenCharts.OfType<ChartLandscapeWindow>().ToList();

            if (activeCharts.Count > 0)
            {
                var previousChart = activeCharts.SingleOrDefault(x => x.Data?.Symbol == data.Symbol);
                if (previousChart != null)
                {
                    previousChart.Focus();
                }
                else
                {
                    var chart = new ChartLandscapeWindow(mainWindow, data);
                    chart.Show();
                }
            }
            else
            {
                var chart = new ChartLandscapeWindow(mainWindow, data);
                chart.Show();
            }
        }

        /// <summary>
        /// Remembers the row so that Update can reopen its paragraph after a reload. Only one row
        /// is tracked. Opening a second row replaces the reference, and the first row keeps
        /// ParagraphOpen true.
        /// </summary>
        private void BtnParagraph_Click(object sender, RoutedEventArgs e)
        {
            var data = ((FrameworkElement)sender).DataContext as DataEntry;
            data.ParagraphOpen = true;
            OpenSymbolParagraph = data;
        }

        /// <summary>
        /// Marking the event handled keeps the click from bubbling up to the parent elements.
        /// </summary>
        private void BtnCloseParagraph_OnClick(object sender, RoutedEventArgs e)
        {
            var data = ((FrameworkElement)sender).DataContext as DataEntry;
            data.ParagraphOpen = false;
            OpenSymbolParagraph = null;
            e.Handled = true;
        }

        private void PopParagraph_OnClosed(object sender, EventArgs e)
        {
            var data = ((FrameworkElement)sender).DataContext as DataEntry;
            data.ParagraphOpen = false;
            OpenSymbolParagraph = null;
        }

        #endregion

        #region Sort Grid Events

        /// <summary>
        /// Toggles the sort column. Clicking the column that is already sorted sets OrderColumn to
        /// NULL and leaves every icon neutral. Clicking another column shows the down arrow on that
        /// column and makes it the sort column. For example, with Daily sorted, Daily gives NULL
        /// and Weekly gives Weekly. Icons that are not found in the visual tree are skipped.
        /// FilterGrid then applies the new order.
        /// </summary>
        private void SortGrid(OrderableColumns timeframe)
        {
            BitmapImage imageOrderDown = new BitmapImage(new Uri(Constants.Images.OrderDown));
            BitmapImage imageOrderNo = new BitmapImage(new Uri(Constants.Images.OrderNo));

            Image imageSortWeekly = DataGrid.FindVisualChildByName<Image>("ImgWeeklySort");
            Image imageSortDaily = DataGrid.FindVisualChildByName<Image>("ImgDailySort");
            Image imageSort240 = DataGrid.FindVisualChildByName<Image>("Img240Sort");
            Image imageSort60 = DataGrid.FindVisualChildByName<Image>("Img60Sort");

            // Clear Sorting
            if (imageSortWeekly != null)
                imageSortWeekly.Source = imageOrderNo;
            if (imageSortDaily != null)
                imageSortDaily.Source = imageOrderNo;
            if (imageSort240 != null)
                imageSort240.Source = imageOrderNo;
            if (imageSort60 != null)
                imageSort60.Source = imageOrderNo;

            if (pageScanner.FilterConditions.OrderColumn != timeframe)
            {
                // Set sorting
                switch (timeframe)
                {
                    case OrderableColumns.Weekly:
                        if (imageSortWeekly != null)
                            imageSortWeekly.Source = imageOrderDown;
                        break;
                    case OrderableColumns.Daily:
                        if (imageSortDaily != null)
                            imageSortDaily.Source = imageOrderDown;
                        break;
                    case OrderableColumns.Minutes240:
                        if (imageSort240 != null)
                            imageSort240.Source = imageOrderDown;
                        break;
                    case OrderableColumns.Minutes60:
                        if (imageSort60 != null)
                            imageSort60.Source = imageOrderDown;
                        break;
                }

                // Sort
                pageScanner.FilterConditions.OrderColumn = timeframe;
            }
            else
            {
                // Reset sorting
                pageScanner.FilterConditions.OrderColumn = OrderableColumns.NULL;
            }

            FilterGrid();
        }

        private void BtnSortWeekly_OnClick(object sender, RoutedEventArgs e)
        {
            SortGrid(OrderableColumns.Weekly);
        }

        private void BtnSortDaily_OnClick(object sender, RoutedEventArgs e)
        {
            SortGrid(OrderableColumns.Daily);
        }

        private void BtnSort240_OnClick(object sender, RoutedEventArgs e)
        {
            SortGrid(OrderableColumns.Minutes240);
        }

        private void BtnSort60_OnClick(object sender, RoutedEventArgs e)
        {
            SortGrid(OrderableColumns.Minutes60);
        }

        #endregion

        /// <summary>
        /// The symbol comes from the button's Tag. The window always opens on Daily, whatever the
        /// side panel's current Timeframe is.
        /// </summary>
        private void BtnPriceChart_OnClick(object sender, RoutedEventArgs e)
        {
            var sndr = sender as Button;
            ShowPriceChart(sndr.Tag.ToString(), Timeframes.Daily);
        }

        /// <summary>
        /// A new window opens on each call; open windows are not reused here.
        /// </summary>
        private void ShowPriceChart(string symbol, Timeframes timeframe)
        {
            ChartPriceWindow chart = new ChartPriceWindow(mainWindow, symbol, timeframe);
            chart.Show();
        }

        #region Charts

        /// <summary>
        /// ActiveItem must be set. The paragraph and landscape steps read it directly, and the
        /// price step starts an asynchronous fetch.
        /// </summary>
        private void PopulateChartsPanel()
        {
            PopulateChartsPanelDRANOVANSays();
            PopulateChartsPanelLandscape();
            PopulateChartsPanelPriceChart();
        }

        /// <summary>
        /// All three containers are shown first, and any section whose paragraph is null or empty
        /// is then collapsed, so no section stays hidden from the previous row.
        /// </summary>
        private void PopulateChartsPanelDRANOVANSays()
        {
            TbxChartPanelDRANOVANSaysLongContainer.Visibility = Visibility.Visible;
            TbxChartPanelDRANOVANSaysIntermediateContainer.Visibility = Visibility.Visible;
            TbxChartPanelDRANOVANSaysShortContainer.Visibility = Visibility.Visible;

            if (string.IsNullOrEmpty(ActiveItem.ParagraphLong))
            {
                TbxChartPanelDRANOVANSaysLongContainer.Visibility = Visibility.Collapsed;
            }
            if (string.IsNullOrEmpty(ActiveItem.ParagraphIntermediate))
            {
                TbxChartPanelDRANOVANSaysIntermediateContainer.Visibility = Visibility.Collapsed;
            }
            if (string.IsNullOrEmpty(ActiveItem.ParagraphShort))
            {
                TbxChartPanelDRANOVANSaysShortContainer.Visibility = Visibility.Collapsed;
            }

            TbxChartPanelDRANOVANSaysLong.Text = ActiveItem.ParagraphLong;
            TbxChartPanelDRANOVANSaysIntermediate.Text = ActiveItem.ParagraphIntermediate;
            TbxChartPanelDRANOVANSaysShort.Text = ActiveItem.ParagraphShort;
        }

        /// <summary>
        /// Plots the row's four timeframe infos at x positions 1 to 4. The price repeats at each
        /// position, which draws a flat price line across the timeframes. The top, center and
        /// bottom graphs share one list and differ only in the property path each one reads.
        /// </summary>
        private void PopulateChartsPanelLandscape()
        {
            var chartBullet = new List<ChartBulletData>();

            // The indices 1 to 4 put weekly, daily, 240 and 60 in that order, as the axis labels in
            // InitializeChartLandscape read.
            chartBullet.Add(new ChartBulletData(1, ActiveItem.InfoWeekly));
            chartBullet.Add(new ChartBulletData(2, ActiveItem.InfoDaily));
            chartBullet.Add(new ChartBulletData(3, ActiveItem.Info240));
            chartBullet.Add(new ChartBulletData(4, ActiveItem.Info60));

            var chartPrice = new List<ChartPriceData>();

            chartPrice.Add(new ChartPriceData(1, ActiveItem.Price));
            chartPrice.Add(new ChartPriceData(2, ActiveItem.Price));
            chartPrice.Add(new ChartPriceData(3, ActiveItem.Price));
            chartPrice.Add(new ChartPriceData(4, ActiveItem.Price));

            ChartLandscapeGraphPrice.DataItemsSource = chartPrice;
            ChartLandscapeGraphPrice.YMemberPath = "Price";
            ChartLandscapeGraphPrice.XMemberPath = "Index";

            ChartLandscapeGraphTop.DataItemsSource = chartBullet;
            ChartLandscapeGraphTop.YMemberPath = "PeriodInfo.Top";
            ChartLandscapeGraphTop.XMemberPath = "Index";
            ChartLandscapeGraphTop.ValueMemberPath = "Value";

            ChartLandscapeGraphCenter.DataItemsSource = chartBullet;
            ChartLandscapeGraphCenter.YMemberPath = "PeriodInfo.Center";
            ChartLandscapeGraphCenter.XMemberPath = "Index";
            ChartLandscapeGraphCenter.ValueMemberPath = "Value";

            ChartLandscapeGraphBottom.DataItemsSource = chartBullet;
            ChartLandscapeGraphBottom.YMemberPath = "PeriodInfo.Bottom";
            ChartLandscapeGraphBottom.XMemberPath = "Index";
            ChartLandscapeGraphBottom.ValueMemberPath = "Value";

            LandscapeChart.Refresh();
        }

        /// <summary>
        /// Starts a fetch only if the worker is idle; otherwise this request is dropped. The
        /// completion handler compares processedSymbol with the active symbol and starts a new
        /// fetch when they differ. The chart stays hidden behind the loading overlay until the
        /// fetch completes.
        /// </summary>
        private void PopulateChartsPanelPriceChart(bool resetZoom = false)
        {
            if (!PriceChartWorker.IsBusy)
            {
                if (ActiveItem != null)
                {
                    // Records which symbol this fetch is for, so the completion handler can tell
                    // whether the selection changed meanwhile.
                    processedSymbol = ActiveItem.Symbol;
                }
                
                LblOverlayText.Content = string.Format("Retrieving data...");

                LoadingOverlay.Visibility = Visibility.Visible;
                PriceChart.Visibility = Visibility.Hidden;

                PriceChartWorker.RunWorkerAsync(resetZoom);
            }
        }

        /// <summary>
        /// Passes the resetZoom flag through Result to the completion handler. TimeframeString is
        /// also read here, on the worker thread. An exception from the provider reaches the
        /// completion handler as Error.
        /// </summary>
        private void WorkerOnDoWork(object sender, DoWorkEventArgs doWorkEventArgs)
        {
            var reset = (bool)doWorkEventArgs.Argument;
            doWorkEventArgs.Result = reset;

            // Runs on a worker thread and reads ActiveItem once, without a lock; the symbol may
            // change meanwhile, which is why completion compares against processedSymbol. Rows are
            // sorted by date so the last 40 records are the most recent.
            var activeItem = ActiveItem;
            if (activeItem != null)
            {
                DataCollection.Data = mainWindow.DataProvider.GetPriceChartData(activeItem.Symbol, TimeframeString)
                    .OrderBy(x => x.Date).ToList();
            }
        }

        /// <summary>
        /// Runs after the fetch. There are three outcomes: no active row shows a message; the same
        /// symbol shows the data or a "no data" message; a changed symbol starts a new fetch.
        /// </summary>
        private void WorkerOnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs runWorkerCompletedEventArgs)
        {
            // Re-resolves the active row from the current list, because Update may have replaced
            // DataList while the fetch was running. A failed fetch has no Result and shows as no
            // data.
            ActiveItem = DataList.SingleOrDefault(x => x.Symbol == ActiveSymbol);
            // Reading Result when Error is set throws, so Error is checked first.
            var reset = runWorkerCompletedEventArgs.Error == null && (bool)runWorkerCompletedEventArgs.Result;

            if (ActiveItem == null)
            {
                LoadingOverlay.Visibility = Visibility.Visible;
                LblOverlayText.Content = $"No symbol is selected";
            }
            else if (ActiveItem.Symbol == processedSymbol)
            {
                if (runWorkerCompletedEventArgs.Error == null && DataCollection.Data.Count > 0)
                {
                    PriceChart.Visibility = Visibility.Visible;
                    LoadingOverlay.Visibility = Visibility.Collapsed;

                    // Add some exceptions for the price decimals
                    var fiveDecimalPlaces = (ActiveItem.Type == "CURNCY" || Constants.Application.SymbolExceptions5Decimals.Contains(ActiveItem.Symbol));
                    var fourDecimalPlaces = Constants.Application.SymbolExceptions4Decimals.Contains(ActiveItem.Symbol);
                    var threeDecimalPlaces = Constants.Application.SymbolExceptions3Decimals.Contains(ActiveItem.Symbol);
                    // The precedence is 5, then 4, then 3, then 2. A "CURNCY" row gets 5 even if
                    // its symbol is also on the 4-decimal list; a symbol only on the 3-decimal
                    // list gets 3; any other symbol gets 2.
                    var numDecPlaces = fiveDecimalPlaces ? 5 : fourDecimalPlaces ? 4 : threeDecimalPlaces ? 3 : 2;

                    PriceChart.SetData(ActiveItem.Symbol, DataCollection, numDecPlaces);

                    // Zoom Start for chart
                    int firstVisible;
                    // Shows the last 40 records at most. With 100 records the first visible record
                    // is 60; with 25 records it is 0.
                    if (DataCollection.Data.Count < 40)
                    {
                        firstVisible = 0;
                    }
                    else
                    {
                        firstVisible = DataCollection.Data.Count - 40;
                    }

                    PriceChart.SCXPriceChart.StockChartX.FirstVisibleRecord = firstVisible;
                    PriceChart.ReloadZoom();

                    // Check if zoom should be reset
                    if (reset)
                        PriceChart.SCXPriceChart.ResetZoom();
                }
                else
                {
                    LoadingOverlay.Visibility = Visibility.Visible;
                    LblOverlayText.Content =
                        $"Currently there is no data available for {ActiveItem.Symbol} - {TimeframeString}";
                }
            }
            else
            {
                // The selection moved to another symbol during the fetch. The worker is idle again
                // inside this handler, so this call starts a fetch for the current symbol.
                PopulateChartsPanelPriceChart();
            }


        }

        /// <summary>
        /// Does nothing during Initialize. Otherwise it resolves ActiveItem from ActiveSymbol when
        /// none is set and then asks for a price fetch, which is dropped if one is already running.
        /// </summary>
        internal void UpdateChartInfo(bool resetZoom = false)
        {
            if (!isInitializing)
            {
                if (ActiveItem == null)
                {
                    ActiveItem = DataList.SingleOrDefault(x => x.Symbol == ActiveSymbol);
                    if (ActiveItem != null)
                    {
                        processedSymbol = ActiveItem.Symbol;
                    }
                }

                PopulateChartsPanelPriceChart(resetZoom);
            }
        }

        #endregion

        /// <summary>
        /// The header of the clicked cell's column picks the timeframe. For example, a cell under
        /// "240" sets Minutes240, so the next fetch asks for "240". Any other header falls back to
        /// Daily, and with no current column the timeframe is left as it was. Header matching is
        /// case-sensitive. The panels are then rebuilt for the newly selected row.
        /// </summary>
        private void DataGrid_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var dataGrid = (DataGrid)sender;

            ActiveItem = dataGrid.SelectedItem as DataEntry;
            if (ActiveItem != null)
            {
                var newTimeframe = Timeframes.NULL;

                if (dataGrid.CurrentCell.Column != null)
                {
                    var header = dataGrid.CurrentCell.Column.Header.ToString();

                    switch (header)
                    {
                        case "WEEKLY":
                            newTimeframe = Timeframes.Weekly;
                            break;
                        case "DAILY":
                            newTimeframe = Timeframes.Daily;
                            break;
                        case "240":
                            newTimeframe = Timeframes.Minutes240;
                            break;
                        case "60":
                            newTimeframe = Timeframes.Minutes60;
                            break;
                        default:
                            newTimeframe = Timeframes.Daily;
                            break;
                    }
                }

                if (newTimeframe != Timeframes.NULL)
                {
                    Timeframe = newTimeframe;
                    PriceChart.SetTimeframe(TimeframeString);
                }

                ActiveSymbol = ActiveItem.Symbol;

                PopulateChartsPanel();
            }
        }

        /// <summary>
        /// These four handlers change only the price chart's own timeframe string. The Timeframe
        /// field, and so the string used for the next fetch, is left unchanged.
        /// </summary>
        private void WeeklyCell_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            PriceChart.SetTimeframe("Weekly");
        }

        private void DailyCell_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            PriceChart.SetTimeframe("Daily");
        }

        private void Min240_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            PriceChart.SetTimeframe("240");
        }

        private void Min60_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            PriceChart.SetTimeframe("60");
        }
    }
}
