/*
 * Shows scanner entries in a filtered, sortable data grid and, for the selected entry, fills a
 * text panel, a four-timeframe landscape chart and a price chart. Rows come either from the
 * window's data provider or from its saved-signals list. Each load copies that list, points the
 * "DataSource" collection view at it, and then runs the filter predicate and the ordering through
 * FilterGrid. Filter bounds and the sort column live in the page's FilterConditions, which the
 * ribbon shares. Price bars are fetched on a BackgroundWorker, and its completion handler fetches
 * again if the selection moved during the fetch. Initialize must run with the main window before
 * anything else, because every data path reads mainWindow and pageMatrix.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using AmCharts.Windows;
using AmCharts.Windows.XY;
using DRANOVAN.Scanner.Elements.Code.Data;
using DRANOVAN.Scanner.Elements.Code.Data.Charts;
using DRANOVAN.Scanner.Elements.Code.Data.Filtering;
using DRANOVAN.Scanner.Elements.Code.Data.Main;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Helpers;
using DRANOVAN.Scanner.Elements.CustomControls.SCXCharts;
using DRANOVAN.Scanner.Elements.Windows;
using ComboBox = System.Windows.Controls.ComboBox;
using ComboBoxItem = System.Windows.Controls.ComboBoxItem;
using DataGrid = System.Windows.Controls.DataGrid;
using DataGridCell = System.Windows.Controls.DataGridCell;
using DataGridRow = System.Windows.Controls.DataGridRow;
using DockPanel = System.Windows.Controls.DockPanel;
using Image = System.Windows.Controls.Image;
using Label = System.Windows.Controls.Label;
using Menu = System.Windows.Controls.Menu;
using MenuItem = System.Windows.Controls.MenuItem;
using WinForms = System.Windows.Forms;
using XyAxis = AmCharts.Windows.Primitives.CoordinateAxis;

namespace DRANOVAN.Scanner.Elements.CustomControls
{
    /// <summary>
    /// Interaction logic for MatrixGrid.xaml
    /// </summary>
    public partial class MatrixGrid : UserControl
    {
        #region MEMBERS

        /// <summary>
        /// Class logger. Failures while resetting the sort icons are written here and also to the
        /// application Logger.
        /// </summary>
        private static readonly log4net.ILog log = LogHelper.GetLogger("C:\\dev\\ScannerIndia\\Scanner\\Elements\\CustomControls\\MatrixGrid.xaml.cs");

        /// <summary>
        /// Owning window, which supplies the data provider, the saved-signals list and the page. It
        /// is set once in Initialize, and every load, filter and save path dereferences it.
        /// </summary>
        private ScannerWindow mainWindow;

        /// <summary>
        /// Page that holds the shared FilterConditions and the ribbon. The filters read the
        /// ribbon's slider limits, and FilterGrid refreshes its top-signals section.
        /// </summary>
        private PageMatrix pageMatrix;
        /// <summary>
        /// True while the grid shows the saved-signals list. Update then keeps the current lists
        /// instead of reloading them from the provider.
        /// </summary>
        private bool IsSavedTradesView { get; set; }
        /// <summary>
        /// Rows currently handed to the grid. Every load, update and reorder replaces the list
        /// rather than editing it, so a reference kept from before sees the old order.
        /// </summary>
        public List<DataEntry> DataList { get; private set; }
        /// <summary>
        /// Copy of the rows in load order, made before any reordering. ResetGrid binds the view
        /// back to it.
        /// </summary>
        internal List<DataEntry> InitialDataList { get; set; }
        /// <summary>
        /// Newest entry timestamp shifted by the local zone's BaseUtcOffset, which leaves out
        /// daylight saving.
        /// </summary>
        public DateTime? LastDataUpdate { get; set; }
        /// <summary>
        /// Holder for the price bars. It is created in OnLoaded, written by the worker thread in
        /// WorkerOnDoWork and handed to the price chart in the completion handler.
        /// </summary>
        internal ChartPriceDataCollection DataCollection { get; set; }
        /// <summary>
        /// Runs price fetches off the UI thread. InitializeControls creates a fresh worker each
        /// time it runs, so every SetData call replaces it.
        /// </summary>
        internal BackgroundWorker PriceChartWorker { get; set; }
        /// <summary>
        /// Timeframe used for price fetches. It defaults to Daily when the worker is created, and
        /// row selection changes it.
        /// </summary>
        internal Timeframes Timeframe { get; set; }
        /// <summary>
        /// Entry whose paragraph was open. After Update swaps in fresh entry objects, the new entry
        /// with the same symbol gets ParagraphOpen set again, so the open state survives a refresh.
        /// </summary>
        internal DataEntry OpenSymbolParagraph;
        /// <summary>
        /// True from construction until InitializeControls has built the worker. While it is set,
        /// UpdateChartInfo does nothing.
        /// </summary>
        private bool isInitializing;
        /// <summary>
        /// Symbol for which the running price fetch was started. The completion handler compares it
        /// with the current selection to decide whether the fetched bars still apply.
        /// </summary>
        private string processedSymbol;
        private string activeSymbol;

        #endregion MEMBERS

        #region PROPERTIES

        /// <summary>
        /// Setting the symbol also looks it up in the current DataList, so ActiveItem becomes null
        /// when no row has that symbol. SingleOrDefault throws if two rows share the symbol.
        /// </summary>
        internal string ActiveSymbol
        {
            get => activeSymbol;
            set
            {
                activeSymbol = value;
                ActiveItem = DataList.SingleOrDefault(x => x.Symbol == value);
            }
        }

        internal DataEntry ActiveItem { get; set; }

        /// <summary>
        /// Maps Timeframe to the label sent to the data provider and the price chart. The four
        /// labels match the landscape chart's x-axis values, and any other value, including NULL,
        /// gives "none".
        /// </summary>
        internal string TimeframeString
        {
            get
            {
                switch (Timeframe)
                {
                    case Timeframes.Weekly:     return "Weekly";
                    case Timeframes.Daily:      return "Daily";
                    case Timeframes.Minutes240: return "240";
                    case Timeframes.Minutes60:  return "60";
                    default:                    return "none";
                }
            }
        }

        #endregion PROPERTIES

        #region INITIALIZATION

        /// <summary>
        /// Initializes a new instance of the <see cref="MatrixGrid" /> class.
        /// </summary>
        public MatrixGrid()
        {
            // Set before InitializeComponent, so chart reloads requested while the XAML and data
            // load are ignored until InitializeControls clears the flag.
            isInitializing = true;
            InitializeComponent();
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // DataCollection exists only once the control has loaded and becomes the DataContext
            // for the XAML bindings. The worker writes into it, so price fetches rely on Loaded
            // having fired.
            DataCollection = new ChartPriceDataCollection();
            DataContext    = DataCollection;
        }

        /// <summary>
        /// Sets the grid data by using the saved signals
        /// </summary>
        internal void SetDataSavedTrades()
        {
            // Set before loading, so later Update calls leave the saved list alone instead of
            // pulling from the provider.
            IsSavedTradesView = true;
            // When the saved list is null, the grid keeps its previous source, but the controls
            // are still initialised below.
            if (mainWindow.SavedSignalsList != null)
            {
                // Two separate copies: OrderGrid replaces DataList with sorted lists, while
                // InitialDataList keeps load order for ResetGrid. Later adds or removes on the
                // window's list do not change either copy.
                DataList              = new List<DataEntry>(mainWindow.SavedSignalsList);
                InitialDataList       = new List<DataEntry>(mainWindow.SavedSignalsList);
                // Example: a newest timestamp of 14:00 in a zone whose BaseUtcOffset is +05:30
                // gives 19:30.
                LastDataUpdate        = DataList.Max(x => x.Timestamp);
                if (LastDataUpdate.HasValue) LastDataUpdate = LastDataUpdate.Value.Add(TimeZoneInfo.Local.BaseUtcOffset);

                // The grid's rows come from this resource view. Re-pointing its Source is how
                // every method here changes what the grid shows.
                var cvs    = (CollectionViewSource)FindResource("DataSource");
                cvs.Source = DataList;
            }

            // Runs even when nothing was copied, so filtering and chart setup always happen.
            InitializeControls();
        }

        /// <summary>
        /// Sets the grid data by using the data provider
        /// </summary>
        internal void SetDataMatrix()
        {
            // Same load as SetDataSavedTrades, but from the provider's list, and it marks the view
            // as live so Update reloads it.
            IsSavedTradesView = false;
            if (mainWindow.DataProvider.DataList != null)
            {
                DataList = new List<DataEntry>(mainWindow.DataProvider.DataList);
                InitialDataList = new List<DataEntry>(mainWindow.DataProvider.DataList);

                LastDataUpdate = DataList.Max(x => x.Timestamp);
                if (LastDataUpdate.HasValue)
                    LastDataUpdate = LastDataUpdate.Value.Add(TimeZoneInfo.Local.BaseUtcOffset);
                var cvs        = (CollectionViewSource)FindResource("DataSource");
                cvs.Source     = DataList;
            }

            InitializeControls();   
        }

        /// <summary>
        /// The order matters. The grid is filtered first, then the worker and the Daily default are
        /// created, and only then is isInitializing cleared. That way the price fetch started by
        /// PopulateInitialCharts finds the worker ready.
        /// </summary>
        private void InitializeControls()
        {
            FilterGrid();

            InitializeChartPrice();
            InitializeChartLandscape();

            isInitializing = false;

            PopulateInitialCharts();
        }

        /// <summary>
        /// Called from the Parent Main Window once it initializes to pass down a reference of it
        /// </summary>
        /// <param name="mainWindow"></param>
        internal void Initialize(ScannerWindow mainWindow)
        {
            // Both references are stored before SetDataMatrix, because filtering reads
            // pageMatrix's conditions and ribbon.
            this.mainWindow = mainWindow;
            this.pageMatrix = this.mainWindow.PageMatrix;

            SetDataMatrix();

            // Every sort header icon starts with the neutral image, so no column shows an arrow.
            var orderNo = new BitmapImage(new Uri(Constants.Images.OrderNo));
            var sortTypeImg     = Common.FindVisualChildByName<Image>(DataGrid, "ImgSortType");
            var sortSideImg     = Common.FindVisualChildByName<Image>(DataGrid, "ImgSortSide");
            var sortRRImg       = Common.FindVisualChildByName<Image>(DataGrid, "ImgSortRR");
            var sortBeta50Img   = Common.FindVisualChildByName<Image>(DataGrid, "ImgSortBeta50");
            var sortRPCImg      = Common.FindVisualChildByName<Image>(DataGrid, "ImgSortRPC");
            var sortQScore      = Common.FindVisualChildByName<Image>(DataGrid, "ImgSortQualityScore");
            
            sortTypeImg.Source = orderNo;
            sortSideImg.Source = orderNo;
            sortRRImg.Source   = orderNo;
            sortBeta50Img.Source   = orderNo;
            sortRPCImg.Source  = orderNo;
            sortQScore.Source  = orderNo;
        }

        #endregion INITIALIZATION

        #region CHARTS

        /// <summary>
        /// Initial Chart setups
        /// AAPL, or else the first signal, will be set as the active symbol
        /// Method called by Initialize
        /// </summary>
        private void PopulateInitialCharts()
        {
            // The price chart receives the window before any symbol is chosen, since
            // PopulateChartsPanel will start a fetch for it.
            PriceChart.Initialize(mainWindow, true);

            // A fixed default symbol is tried first. Assigning it also looks it up into
            // ActiveItem.
            ActiveSymbol = "AAPL";

            var dataEntry = DataList.SingleOrDefault(x => x.Symbol == ActiveSymbol);

            // When that symbol is absent, the first row becomes active. With an empty list nothing
            // is active, and the chart panels are left unfilled.
            if (dataEntry == null)
            {
                dataEntry = DataList.FirstOrDefault();

                if (dataEntry != null)
                    ActiveSymbol = dataEntry.Symbol;
            }

            ActiveItem = dataEntry;

            if (ActiveItem != null)
                PopulateChartsPanel();
        }

        internal void InitializeChartPrice()
        {
            // DoWork fetches the bars on a pool thread, and RunWorkerCompleted hands them to the
            // chart back on the UI thread.
            PriceChartWorker = new BackgroundWorker();
            PriceChartWorker.DoWork += WorkerOnDoWork;
            PriceChartWorker.RunWorkerCompleted += WorkerOnRunWorkerCompleted;
            PriceChartWorker.WorkerSupportsCancellation = true;

            Timeframe = Timeframes.Daily;
        }

        private void InitializeChartLandscape()
        {
            // Horizontal grid with a hint of 12 lines, and a vertical grid with default spacing.
            var gridH = new AmCharts.Windows.Primitives.ValueGrid
            {
                CountHint = 12,
                Visibility = Visibility.Visible,
            };

            var gridV = new AmCharts.Windows.Primitives.ValueGrid
            {
                Visibility = Visibility.Visible,
            };

            // String categories in the order Weekly, Daily, 240, 60. This matches the Index values
            // 1 to 4 given to the bullet points in PopulateChartsPanelLandscape.
            var xAxis = new XyAxis
            {
                Stroke = new SolidColorBrush(Constants.Colors.LightGrey),
                ValuesFrequency = 2,
                SkipFirstValue = true,
                XValuesArray = new[] { "Weekly", "Daily", "240", "60" },
                ValueType = AmCharts.Windows.Primitives.ValueTypes.String
            };

            var yAxis = new XyAxis
            {
                Stroke = new SolidColorBrush(Constants.Colors.LightGrey)
            };

            LandscapeChart.XAxis = xAxis;
            LandscapeChart.YAxis = yAxis;
            LandscapeChart.YGrid = gridV;
            LandscapeChart.XGrid = gridH;
            // Removes the legend, then Refresh redraws the chart with the new axes and grids.
            LandscapeChart.Legend = null;
            LandscapeChart.Refresh();
        }

        /// <summary>
        /// Called when a new update has to been made
        /// </summary>
        internal void Update(bool refreshCharts)
        {
            // A saved view keeps its lists as they are, and a provider view reloads them.
            if (!IsSavedTradesView)
            {
                // Must run before DataList is replaced, because it compares the provider's fresh
                // entries with the old list. Example: if the old list has symbol X with signal A
                // and the provider now has X with signal B, X is flagged as new.
                CollectNewSignals();

                DataList = new List<DataEntry>(mainWindow.DataProvider.DataList);
                InitialDataList = new List<DataEntry>(mainWindow.DataProvider.DataList);
            }

            // The previous ActiveItem object is not in the new list, so the entry with the same
            // symbol is looked up again.
            ActiveItem = DataList.SingleOrDefault(x => x.Symbol == ActiveSymbol);

            LastDataUpdate = DataList.Max(x => x.Timestamp);
            if (LastDataUpdate.HasValue)
                LastDataUpdate = LastDataUpdate.Value.Add(TimeZoneInfo.Local.BaseUtcOffset);

            // Restores the open paragraph on the fresh instance of that symbol, if it is still
            // present.
            if (OpenSymbolParagraph != null)
            {
                var item = DataList.SingleOrDefault(x => x.Symbol == OpenSymbolParagraph.Symbol);
                if (item != null)
                    item.ParagraphOpen = true;
            }

            var cvs    = (CollectionViewSource)FindResource("DataSource");
            cvs.Source = DataList;

            // Re-runs filtering and ordering on the new source, and refreshes the ribbon's top
            // signals.
            FilterGrid();

            // Charts refresh only when asked and while the active symbol is still listed. The
            // price chart goes through UpdateChartInfo and the worker, while the text panel and
            // landscape chart refresh immediately.
            if (refreshCharts && ActiveItem != null)
            {
                UpdateChartInfo();
                PopulateChartsPanelDRANOVANSays();
                PopulateChartsPanelLandscape();
            }
        }

        /// <summary>
        /// Flags provider entries whose symbol and signal pair is not in the current DataList.
        /// Entries with NONE are skipped, and this method never clears a flag once it is set.
        /// </summary>
        private void CollectNewSignals()
        {
            foreach (var entry in mainWindow.DataProvider.DataList)
            {
                if (entry.TradeSignal != TradeSignals.NONE)
                {
                    var exists = DataList.Any(x => x.Symbol == entry.Symbol && x.TradeSignal == entry.TradeSignal);
                    if (!exists)
                        entry.IsNewSignal = true;
                }
            }
        }

        /// <summary>
        /// Binds the view back to the load-order copy, re-runs filtering and ordering, and then
        /// sets every sort icon back to neutral.
        /// </summary>
        internal void ResetGrid()
        {
            var cvs = (CollectionViewSource)FindResource("DataSource");
            cvs.Source = InitialDataList;
            FilterGrid();

            // A failure while finding or setting the icons is logged to both logs instead of being
            // thrown to the caller.
            try
            {
                var orderNo = new BitmapImage(new Uri(Constants.Images.OrderNo));
                var sortTypeImg = Common.FindVisualChildByName<Image>(DataGrid, "ImgSortType");
                var sortSideImg = Common.FindVisualChildByName<Image>(DataGrid, "ImgSortSide");
                var sortRRImg = Common.FindVisualChildByName<Image>(DataGrid, "ImgSortRR");
                var sortBeta50Img = Common.FindVisualChildByName<Image>(DataGrid, "ImgSortBeta50");
                var sortRPCImg = Common.FindVisualChildByName<Image>(DataGrid, "ImgSortRPC");
                var sortQScore = Common.FindVisualChildByName<Image>(DataGrid, "ImgSortQualityScore");

                sortTypeImg.Source = orderNo;
                sortSideImg.Source = orderNo;
                sortRRImg.Source = orderNo;
                sortBeta50Img.Source = orderNo;
                sortRPCImg.Source = orderNo;
                sortQScore.Source = orderNo;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                Logger.GetInstance().LogError(ex.ToString());
            }
        }

        #endregion CHARTS

        #region GRID and FILTERING

        /// <summary>
        /// Refreshes the grid entries and orders it
        /// </summary>
        internal void FilterGrid()
        {
            // Refresh re-runs DataSource_OnFilter on each item, which also assigns each entry's
            // Index. OrderGrid sorts by those Index values when no column is chosen, so the
            // refresh must come first.
            var dVw = CollectionViewSource.GetDefaultView(DataGrid.ItemsSource);
            dVw.Refresh();

            OrderGrid();

            // The ribbon's top-signals section is updated after every filter pass.
            pageMatrix.Ribbon.SectionMatrixTopSignals.Update();
        }

        /// <summary>
        /// Sorts by the chosen column and breaks ties by descending risk-reward or by symbol.
        /// Example: with the RR column, rows with RR 3, 2 and 2 come out as 3, then the two 2s in
        /// symbol order. A column missing from the switch leaves the order unchanged.
        /// </summary>
        private void OrderGrid()
        {
            switch (pageMatrix.FilterConditions.OrderColumn)
            {
                case OrderableColumns.TradeSide:
                    DataList = DataList.OrderBy(x => x.TradeSide)
                        .ThenByDescending(x => x.RiskRewardRatio)
                        .ToList();
                    break;
                case OrderableColumns.TradeType:
                    DataList = DataList
                        .OrderBy(x => x.TradeSignal)
                        .ThenByDescending(x => x.RiskRewardRatio)
                        .ToList();
                    break;
                case OrderableColumns.RR:
                    DataList = DataList
                        .OrderByDescending(x => x.RiskRewardRatio)
                        .ThenBy(x => x.Symbol)
                        .ToList();
                    break;
                case OrderableColumns.Beta50:
                    DataList = DataList
                        .OrderBy(x => x.Betas.Beta50)
                        .ThenBy(x => x.Symbol)
                        .ToList();
                    break;
                case OrderableColumns.RPC:
                    DataList = DataList
                        .OrderBy(x => x.Betas.RPCShort)
                        .ThenBy(x => x.Symbol)
                        .ToList();
                    break;
                case OrderableColumns.QualityScore:
                    DataList = DataList
                        .OrderByDescending(x => x.Betas.QualityScore)
                        .ThenBy(x => x.Symbol)
                        .ToList();
                    break;

                case OrderableColumns.NULL:
                    DataList = DataList.OrderBy(x => x.Index)
                        .ThenBy(x => x.Symbol)
                        .ToList();
                    break;
            }

            // The sorted list is a new object, so the view is pointed at it again.
            var cvs  = (CollectionViewSource) FindResource("DataSource");
            cvs.Source = DataList;
        }

        private void DataSource_OnFilter(object sender, FilterEventArgs e)
        {
            var entry = e.Item as DataEntry;

            if (entry != null)
            {
                if (entry.IsOrdered)
                {
                    // Ordered entries get their OriginalIndex back, and the rest get -1. In the
                    // NULL ordering, rows with -1 therefore come first, for example -1, 0, 2.
                    entry.Index = entry.OriginalIndex;
                }
                else
                {
                    entry.Index = -1;
                }
            }

            // Any instrument filter replaces the category test. Both paths reject entries with a
            // NONE signal and also require every signal, side, RR, quality-score, price and NAV
            // check to pass.
            if (pageMatrix.FilterConditions.InstrumentFilters.Count > 0)
            {
                if (entry.TradeSignal != TradeSignals.NONE && 
                    FilterInstruments(entry)    &&
                    FilterSignal(entry)         && 
                    FilterSide(entry)           &&
                    FilterRR(entry)             &&
                    FilterQScore(entry)         &&
                    FilterPrice(entry)          &&
                    FilterNav(entry))
                {
                    e.Accepted = true;
                    return;
                }
            }
            else
            {
                if (entry.TradeSignal != TradeSignals.NONE && 
                    FilterCategories(entry) && 
                    FilterSignal(entry)     &&
                    FilterSide(entry)       && 
                    FilterRR(entry)         &&
                    FilterQScore(entry)     &&
                    FilterPrice(entry)      &&
                    FilterNav(entry)
                )
                {
                    e.Accepted = true;
                    return;
                }
            }

            // Reached whenever any check above fails.
            e.Accepted = false;
        }

        /// <summary>
        /// Each timeframe's navMAvs must lie strictly between that timeframe's own minimum and
        /// maximum. Example: daily bounds of 0 and 10 accept 5 but reject 0 and 10, and failing any
        /// of the four checks rejects the row.
        /// </summary>
        internal bool FilterNav(DataEntry entry)
        {
            if (entry.InfoWeekly.navMAvs > pageMatrix.FilterConditions.MinNavW && 
                entry.InfoWeekly.navMAvs < pageMatrix.FilterConditions.MaxNavW && 
                entry.InfoDaily.navMAvs > pageMatrix.FilterConditions.MinNavD &&
                entry.InfoDaily.navMAvs < pageMatrix.FilterConditions.MaxNavD &&
                entry.Info240.navMAvs   > pageMatrix.FilterConditions.MinNav240 &&
                entry.Info240.navMAvs   < pageMatrix.FilterConditions.MaxNav240 &&
                entry.Info60.navMAvs    > pageMatrix.FilterConditions.MinNav60 &&
                entry.Info60.navMAvs    < pageMatrix.FilterConditions.MaxNav60)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Matches by symbol against the page's instrument list. On a match it copies that filter
        /// entry's Index, replacing the value set in DataSource_OnFilter, so the NULL ordering
        /// follows the instrument list. An empty list or a null entry gives false.
        /// </summary>
        internal bool FilterInstruments(DataEntry entry)
        {
            if (pageMatrix.FilterConditions.InstrumentFilters.Count > 0 && entry != null)
            {
                foreach (DataEntry filterEntry in pageMatrix.FilterConditions.InstrumentFilters)
                {
                    if (filterEntry != null && entry.Symbol.Equals(filterEntry.Symbol))
                    {
                        entry.Index = filterEntry.Index;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True when the entry's categories contain any selected category. With no selected
        /// category it returns false, so no row passes the category path.
        /// </summary>
        internal bool FilterCategories(DataEntry entry)
        {
            if (pageMatrix.FilterConditions.CategoryFilters.Count > 0 && entry != null)
            {
                foreach (string element in pageMatrix.FilterConditions.CategoryFilters)
                {
                    if (entry.Categories.Contains(element))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Logical OR across the selected signals. An empty selection rejects every row.
        /// </summary>
        internal bool FilterSignal(DataEntry entry)
        {
            var signals = pageMatrix.FilterConditions.SortingConditions.MatrixSignals;

            bool signalAccepted = false;

            foreach (TradeSignals signal in signals)
            {
                signalAccepted = signalAccepted || SortSignal(entry, signal);
            }

            return signalAccepted;
        }

        /// <summary>
        /// Logical OR across the selected sides. An empty selection rejects every row.
        /// </summary>
        internal bool FilterSide(DataEntry entry)
        {
            var sides = pageMatrix.FilterConditions.SortingConditions.MatrixSides;

            bool sideAccepted = false;

            foreach (TradeSides side in sides)
            {
                sideAccepted = sideAccepted || SortSide(entry, side);
            }

            return sideAccepted;
        }

        /// <summary>
        /// A slider left at either end means that side has no limit. The lower end becomes 1 and
        /// the upper end becomes 999999999. Example: lower at the slider minimum and upper at 5
        /// accepts RR 1.5 and 4.9 but rejects 1 and 5, because both comparisons are strict.
        /// </summary>
        internal bool FilterRR(DataEntry entry)
        {
            double min = pageMatrix.FilterConditions.LowerRR;
            double max = pageMatrix.FilterConditions.HigherRR;

            if (min == pageMatrix.Ribbon.SectionMatrixSettings.SliderRR.Minimum)
                min = 1;

            if (max == pageMatrix.Ribbon.SectionMatrixSettings.SliderRR.Maximum)
                max = Double.Parse("999999999",
                    NumberStyles.Float,
                    CultureInfo.InvariantCulture
                );

            if (entry.RiskRewardRatio > min  && entry.RiskRewardRatio < max)
                return true;

            return false;
        }

        /// <summary>
        /// With the lower slider at its minimum, the bound becomes 0, so only strictly positive
        /// prices pass. The upper bound opens to 999999999 in the same way as RR.
        /// </summary>
        internal bool FilterPrice(DataEntry entry)
        {
            double min = pageMatrix.FilterConditions.MinPrice;
            double max = pageMatrix.FilterConditions.MaxPrice;

            if (min == pageMatrix.Ribbon.SectionMatrixSettings.SliderPrice.Minimum)
                min = 0;

            if (max == pageMatrix.Ribbon.SectionMatrixSettings.SliderPrice.Maximum)
                max = Double.Parse("999999999",
                    NumberStyles.Float,
                    CultureInfo.InvariantCulture
                );

            if (entry.Price > min && entry.Price < max)
                return true;

            return false;
        }

        /// <summary>
        /// Unlike RR and price, these bounds are inclusive. A slider at its minimum opens the lower
        /// bound to -9999999, and one at its maximum opens the upper bound to 999999999.
        /// </summary>
        internal bool FilterQScore(DataEntry entry)
        {
            double min = pageMatrix.FilterConditions.LowerQScore;
            double max = pageMatrix.FilterConditions.HigherQScore;

            if (min == pageMatrix.Ribbon.SectionMatrixSettings.SliderQScore.Minimum)
                min = -9999999;

            if (max == pageMatrix.Ribbon.SectionMatrixSettings.SliderQScore.Maximum)
                max = Double.Parse("999999999",
                    NumberStyles.Float,
                    CultureInfo.InvariantCulture
                );

            if (entry.Betas.QualityScore >= min && entry.Betas.QualityScore <= max)
                return true;

            return false;
        }

        /// <summary>
        /// True only when the entry's signal equals the given one.
        /// </summary>
        private bool SortSignal(DataEntry entry, TradeSignals signal)
        {
            if (entry.TradeSignal == signal)
                return true;

            return false;
        }

        /// <summary>
        /// True only when the entry's side equals the given one.
        /// </summary>
        private bool SortSide(DataEntry entry, TradeSides side)
        {
            if (entry.TradeSide == side)
                return true;

            return false;
        }

        /// <summary>
        /// Clicking a column that is not the current order resets all icons, puts the arrow on that
        /// column and stores it. Clicking the current column again sets the order to NULL, which
        /// leaves every icon neutral and falls back to Index order. Example: RR, then RR again,
        /// gives the default order.
        /// </summary>
        private void SortGrid(OrderableColumns column)
        {
            // Only one arrow image exists. A second click clears the ordering rather than
            // reversing it.
            var ascOrder = new BitmapImage(new Uri(Constants.Images.OrderDown));
            var orderNo = new BitmapImage(new Uri(Constants.Images.OrderNo));

            var sortTypeImg     = Common.FindVisualChildByName<Image>(DataGrid, "ImgSortType");
            var sortSideImg     = Common.FindVisualChildByName<Image>(DataGrid, "ImgSortSide");
            var sortRRImg       = Common.FindVisualChildByName<Image>(DataGrid, "ImgSortRR");
            var sortBeta50Img   = Common.FindVisualChildByName<Image>(DataGrid, "ImgSortBeta50");
            var sortRPCImg      = Common.FindVisualChildByName<Image>(DataGrid, "ImgSortRPC");
            var sortQScore      = Common.FindVisualChildByName<Image>(DataGrid, "ImgSortQualityScore");

            // Each lookup is null-checked, so a header image that is not found is simply skipped.
            if (sortTypeImg != null) sortTypeImg.Source     = orderNo;
            if (sortBeta50Img != null) sortBeta50Img.Source = orderNo;
            if (sortRPCImg != null) sortRPCImg.Source       = orderNo;
            if (sortQScore != null) sortQScore.Source       = orderNo;
            if (sortSideImg != null) sortSideImg.Source     = orderNo;
            if (sortRRImg != null) sortRRImg.Source         = orderNo;

            if (pageMatrix.FilterConditions.OrderColumn != column)
            {
                switch (column)
                {
                    case OrderableColumns.RR:
                        if (sortRRImg != null) sortRRImg.Source = ascOrder;
                        break;
                    case OrderableColumns.TradeSide:
                        if (sortSideImg != null) sortSideImg.Source = ascOrder;
                        break;
                    case OrderableColumns.TradeType:
                        if (sortTypeImg != null) sortTypeImg.Source = ascOrder;
                        break;
                    case OrderableColumns.Beta50:
                        if (sortBeta50Img != null) sortBeta50Img.Source = ascOrder;
                        break;
                    case OrderableColumns.RPC:
                        if (sortRPCImg != null) sortRPCImg.Source = ascOrder;
                        break;
                    case OrderableColumns.QualityScore:
                        if (sortQScore != null) sortQScore.Source = ascOrder;
                        break;
                }

                pageMatrix.FilterConditions.OrderColumn = column;
            }
            else
            {
                pageMatrix.FilterConditions.OrderColumn = OrderableColumns.NULL;
            }

            // Applies the new OrderColumn through the usual filter-then-order pass.
            FilterGrid();
        }
        
        #endregion GRID and FILTERING

        #region EVENTS

        /// <summary>
        /// Each header button passes its own column to SortGrid.
        /// </summary>
        private void BtnSortType_OnClick(object sender, RoutedEventArgs e)
        {
            SortGrid(OrderableColumns.TradeType);
        }

        private void BtnSortRR_OnClick(object sender, RoutedEventArgs e)
        {
            SortGrid(OrderableColumns.RR);
        }

        private void BtnSortSide_OnClick(object sender, RoutedEventArgs e)
        {
            SortGrid(OrderableColumns.TradeSide);
        }

        private void BtnSortBeta50_OnClick(object sender, RoutedEventArgs e)
        {
            SortGrid(OrderableColumns.Beta50);
        }

        private void BtnSortRPC_OnClick(object sender, RoutedEventArgs e)
        {
            SortGrid(OrderableColumns.RPC);
        }

        private void BtnSortQualityScore_OnClick(object sender, RoutedEventArgs e)
        {
            SortGrid(OrderableColumns.QualityScore);
        }

        #endregion EVENTS

        #region PANEL UPDATES

        /// <summary>
        /// The text and landscape panels fill at once, while the price chart starts an asynchronous
        /// fetch. All three read ActiveItem, so it must be non-null.
        /// </summary>
        internal void PopulateChartsPanel()
        {
            PopulateChartsPanelDRANOVANSays();
            PopulateChartsPanelLandscape();
            PopulateChartsPanelPriceChart();
        }

        /// <summary>
        /// Shows all three containers, then collapses each one whose paragraph is null or empty.
        /// The text is still assigned, even to collapsed boxes.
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
        /// Four bullet points at x = 1 to 4 for Weekly, Daily, 240 and 60. The price series repeats
        /// the current price at all four points, so it draws as a flat line across the chart.
        /// </summary>
        private void PopulateChartsPanelLandscape()
        {
            var bulletData = new List<ChartBulletData>();
            bulletData.Add(new ChartBulletData(1, ActiveItem.InfoWeekly));
            bulletData.Add(new ChartBulletData(2, ActiveItem.InfoDaily));
            bulletData.Add(new ChartBulletData(3, ActiveItem.Info240));
            bulletData.Add(new ChartBulletData(4, ActiveItem.Info60));

            var priceData = new List<ChartPriceData>();
            priceData.Add(new ChartPriceData(1, ActiveItem.Price));
            priceData.Add(new ChartPriceData(2, ActiveItem.Price));
            priceData.Add(new ChartPriceData(3, ActiveItem.Price));
            priceData.Add(new ChartPriceData(4, ActiveItem.Price));
            

            //Setup Price Graph
            ChartLandscapeGraphPrice.DataItemsSource = priceData;
            ChartLandscapeGraphPrice.YMemberPath = "Price";
            ChartLandscapeGraphPrice.XMemberPath = "Index";

            //Setup Top Graph
            ChartLandscapeGraphTop.DataItemsSource = bulletData;
            // The three graphs share one bullet list and read the Top, Center and Bottom of each
            // period's info.
            ChartLandscapeGraphTop.YMemberPath     = "PeriodInfo.Top";
            ChartLandscapeGraphTop.XMemberPath     = "Index";
            ChartLandscapeGraphTop.ValueMemberPath = "Value";

            //Setup Center Graph
            ChartLandscapeGraphCenter.DataItemsSource = bulletData;
            ChartLandscapeGraphCenter.YMemberPath     = "PeriodInfo.Center";
            ChartLandscapeGraphCenter.XMemberPath     = "Index";
            ChartLandscapeGraphCenter.ValueMemberPath = "Value";

            //Setup Bottom Graph
            ChartLandscapeGraphBottom.DataItemsSource = bulletData;
            ChartLandscapeGraphBottom.YMemberPath     = "PeriodInfo.Bottom";
            ChartLandscapeGraphBottom.XMemberPath     = "Index";
            ChartLandscapeGraphBottom.ValueMemberPath = "Value";

            LandscapeChart.Refresh();
        }

        /// <summary>
        /// A request made while a fetch is running is dropped. If the symbol has changed by then,
        /// the completion handler sees the mismatch with processedSymbol and fetches again.
        /// </summary>
        private void PopulateChartsPanelPriceChart(bool resetZoom = false)
        {
            if (!PriceChartWorker.IsBusy)
            {
                if (ActiveItem != null)
                    processedSymbol = ActiveItem.Symbol;

                LblOverlayText.Content = $"Retrieving data...";

                LoadingOverlay.Visibility = Visibility.Visible;
                PriceChart.Visibility = Visibility.Hidden;

                PriceChartWorker.RunWorkerAsync(resetZoom);
            }
        }

        private void WorkerOnDoWork(object sender, DoWorkEventArgs doWorkEventArgs)
        {
            // Runs on the worker thread. resetZoom is passed through Result so that the completion
            // handler gets it back.
            var resetZoom = (bool)doWorkEventArgs.Argument;

            doWorkEventArgs.Result = resetZoom;

            // ActiveItem is read once, as the UI thread may clear it meanwhile.
            var activeItem = pageMatrix.MatrixGrid.ActiveItem;
            if (activeItem != null)
                DataCollection.Data = mainWindow.DataProvider.GetPriceChartData(activeItem.Symbol, TimeframeString).OrderBy(x => x.Date).ToList();
        }

        private void WorkerOnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs runWorkerCompletedEventArgs)
        {
            // Looks the entry up again from ActiveSymbol, because the list may have been replaced
            // during the fetch.
            ActiveItem = DataList.SingleOrDefault(x => x.Symbol == ActiveSymbol);
            // A failed fetch has no Result and shows as no data.
            var resetZoom = runWorkerCompletedEventArgs.Error == null && (bool)runWorkerCompletedEventArgs.Result;

            if (ActiveItem != null)
            {
                // If the selection moved to another symbol during the fetch, these bars are
                // dropped and a fetch starts for the current symbol.
                if (ActiveItem.Symbol == processedSymbol)
                {
                    if (runWorkerCompletedEventArgs.Error == null && DataCollection.Data.Count > 0)
                    {
                        PriceChart.Visibility = Visibility.Visible;

                        LoadingOverlay.Visibility = Visibility.Collapsed;

                        //No. of Decimals
                        bool isMajor = ActiveItem.Type == "CURNCY" || Constants.Application.SymbolExceptions5Decimals.Contains(ActiveItem.Symbol);
                        bool ex4Decimals = Constants.Application.SymbolExceptions4Decimals.Contains(ActiveItem.Symbol);
                        bool ex3Decimals = Constants.Application.SymbolExceptions3Decimals.Contains(ActiveItem.Symbol);

                        var decimals = isMajor ? 5 : ex4Decimals ? 4 : ex3Decimals ? 3 : 2;

                        PriceChart.SetData(ActiveItem.Symbol, DataCollection, decimals);

                        // Shows the last 40 bars. With 100 bars the first visible index is 60, and
                        // with 25 bars it is 0.
                        var firstVisibleRecord = DataCollection.Data.Count < 40 ? 0 : DataCollection.Data.Count-40;
                        PriceChart.SCXPriceChart.StockChartX.FirstVisibleRecord = firstVisibleRecord;

                        // The stored zoom is reloaded first, and a reset replaces it only when the
                        // request asked for one.
                        PriceChart.ReloadZoom();

                        if (resetZoom)
                            PriceChart.SCXPriceChart.ResetZoom();

                    }
                    else
                    {
                        // An error or an empty result keeps the overlay and names the symbol and
                        // timeframe.
                        LoadingOverlay.Visibility = Visibility.Visible;
                        LblOverlayText.Content =
                            $"Currently there is no data available for {ActiveItem.Symbol} - {TimeframeString}";
                    }
                }
                else
                {
                    PopulateChartsPanelPriceChart();
                }
            }
            else
            {
                LoadingOverlay.Visibility = Visibility.Visible;
                LblOverlayText.Content = $"No symbol is selected";
            }
        }

        /// <summary>
        /// If no entry is active, one is recovered from ActiveSymbol and recorded as processed
        /// before the fetch is requested.
        /// </summary>
        internal void UpdateChartInfo(bool resetZoom = false)
        {
            // Chart reloads are ignored until InitializeControls has created the worker and set the
            // default timeframe. Before that point PriceChartWorker may still be null.
            if (!isInitializing)
            {
                if (ActiveItem == null)
                {
                    ActiveItem = DataList.SingleOrDefault(x => x.Symbol == ActiveSymbol);

                    if (ActiveItem != null) processedSymbol = ActiveItem.Symbol;
                }

                PopulateChartsPanelPriceChart(resetZoom);
            }
        }

        /// <summary>
        /// Weekly sides select Weekly, while Daily, Long, Short and NONE select Daily. Other sides
        /// keep the current timeframe. Assigning ActiveSymbol afterwards looks the entry up again
        /// in DataList before the panels fill.
        /// </summary>
        private void DataGrid_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var dataGrid = (DataGrid)sender;

            ActiveItem = dataGrid.SelectedItem as DataEntry;

            if (ActiveItem != null)
            {
                var defaultTf = Timeframes.NULL;

                switch (ActiveItem.TradeSide)
                {
                    case TradeSides.WLong:
                    case TradeSides.WShort:
                        defaultTf = Timeframes.Weekly;
                    break;

                    case TradeSides.DLong:
                    case TradeSides.DShort:
                    case TradeSides.Long:
                    case TradeSides.Short:
                    case TradeSides.NONE:
                        defaultTf = Timeframes.Daily;
                        break;
                }

                if (defaultTf != Timeframes.NULL)
                {
                    Timeframe = defaultTf;
                    PriceChart.SetTimeframe(TimeframeString);
                }

                ActiveSymbol = ActiveItem.Symbol;
                PopulateChartsPanel();
            }
        }

        /// <summary>
        /// Flags both this row and the provider's entry with the same symbol. The row is added and
        /// the list written out only when no saved entry has that symbol, so repeated checks do not
        /// create duplicates.
        /// </summary>
        private void CkbSave_OnChecked(object sender, RoutedEventArgs e)
        {
            var checkBox = (CheckBox)sender;
            var data = (DataEntry)checkBox.DataContext;
            data.IsSaved = true;

            var originalEntry = mainWindow.DataProvider.DataList.SingleOrDefault(x => x.Symbol == data.Symbol);
            if (originalEntry != null)
                originalEntry.IsSaved = true;

            var exists = mainWindow.SavedSignalsList.Any(x => x.Symbol == data.Symbol);
            if (!exists)
            {
                mainWindow.SavedSignalsList.Add(data);
                Common.SaveSignals(mainWindow.SavedSignalsList);
            }
        }

        /// <summary>
        /// Clears the flag on both entries and removes the saved entry with that symbol. The list
        /// is written out only when something was removed.
        /// </summary>
        private void CkbSave_OnUnchecked(object sender, RoutedEventArgs e)
        {
            var checkBox = (CheckBox)sender;
            var data = (DataEntry)checkBox.DataContext;
            data.IsSaved = false;

            var savedEntry = mainWindow.SavedSignalsList.SingleOrDefault(x => x.Symbol == data.Symbol);
            var originalEntry = mainWindow.DataProvider.DataList.SingleOrDefault(x => x.Symbol == data.Symbol);
            if (originalEntry != null)
                originalEntry.IsSaved = false;

            if (savedEntry != null)
            {
                mainWindow.SavedSignalsList.Remove(savedEntry);
                Common.SaveSignals(mainWindow.SavedSignalsList);
            }
        }

        #endregion PANEL UPDATES
    }
}
