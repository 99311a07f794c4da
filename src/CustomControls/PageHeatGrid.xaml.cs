/*
 * Builds a heat grid of market breadth tiles for either index or ETF tabs, sorted and colored by
 * one chosen timeframe. Initialize stores the scanner window, sets up the messages section and
 * gathers tab info from the scanner ribbon's breadth section. RefreshHeatmap picks a list by type,
 * sorts it and rebuilds the list box. The timeframe handlers call SortHeatmap, which re-sorts the
 * active stored list and rebuilds it. Each tile is colored green or red by comparing its above and
 * below percentages, then shifted in brightness by the size of its gauge value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using DRANOVAN.Scanner.Elements.Code.Data.Breadth;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Data.Main;
using DRANOVAN.Scanner.Elements.Code.Helpers;
using DRANOVAN.Scanner.Elements.Windows;

namespace DRANOVAN.Scanner.Elements.CustomControls
{
    /// <summary>
    /// Interaction logic for pageHeatGrid.xaml
    /// </summary>
    // ReSharper disable once RedundantExtendsListEntry
    public partial class PageHeatGrid : UserControl
    {

        #region Constructors

        public PageHeatGrid()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Set only by Initialize and null before it, so CollectHeatmapData and tile creation must
        /// not run until Initialize has stored the window.
        /// </summary>
        private ScannerWindow mainWindow;

        /// <summary>
        /// Holds the enum's default value until RefreshHeatmap(type) sets it; SortHeatmap and
        /// UpdateHeatGrid use it to choose which list to redraw.
        /// </summary>
        internal TabType ActiveHeatmapType;

        /// <summary>
        /// Refilled by CollectHeatmapData and replaced with a sorted copy by SortHeatmap when ETF
        /// is the active type.
        /// </summary>
        internal List<BreadthTabInfo> EtfTabs = new List<BreadthTabInfo>();

        internal List<BreadthTabInfo> IndicesTabs = new List<BreadthTabInfo>();

        /// <summary>
        /// One timeframe drives both the sort order and which period's data colors each tile; it
        /// starts as Daily.
        /// </summary>
        internal Timeframes HeatmapSortTimeframe = Timeframes.Daily;

        #endregion

        #region Initialization Methods

        internal void Initialize(ScannerWindow mainWindow)
        {
            this.mainWindow = mainWindow;

            this.SectionMessages.Initialize(this.mainWindow);

            CollectHeatmapData();
        }

        internal void Update()
        {

            this.SectionMessages.Update();

        }

        #endregion

        #region Methods

        internal void RefreshHeatmap()
        {
            RefreshHeatmap(ActiveHeatmapType);
        }

        internal void RefreshHeatmap(TabType heatmapType)
        {
            List<BreadthTabInfo> heatmapList = null;
            this.ActiveHeatmapType = heatmapType;

            switch (heatmapType)
            {
                case TabType.ETF:
                    this.LblHeatmapTitle.Content = "ETF PROFILE HEAT GRID";
                    heatmapList = this.EtfTabs;
                    break;
                case TabType.Index:
                    this.LblHeatmapTitle.Content = "INDICES PROFILE HEAT GRID";
                    heatmapList = this.IndicesTabs;
                    break;
            }

            // The sorted result is a new list, so the stored field keeps its old order here,
            // unlike in SortHeatmap.
            heatmapList = GetSortedHeatmapList(heatmapList);

            InitializeHeatmap(heatmapList);
        }

        private void InitializeHeatmap(List<BreadthTabInfo> heatmapList)
        {
            // Runs on every rebuild so the highlighted sort button always matches
            // HeatmapSortTimeframe.
            SetActiveHeatmapSort();

            // Clearing first keeps repeated rebuilds from stacking duplicate tiles.
            LbHeatmap.Items.Clear();

            foreach (var heatmapData in heatmapList)
            {

                // Only these four timeframes add a tile; any other value leaves the grid empty.
                switch (HeatmapSortTimeframe)
                {
                    case Timeframes.Weekly:
                        AddBreadthTabToList(heatmapData, heatmapData.BreadthData.Weekly);
                        break;
                    case Timeframes.Daily:
                        AddBreadthTabToList(heatmapData, heatmapData.BreadthData.Daily);
                        break;
                    case Timeframes.Minutes240:
                        AddBreadthTabToList(heatmapData, heatmapData.BreadthData.Minutes240);
                        break;
                    case Timeframes.Minutes60:
                        AddBreadthTabToList(heatmapData, heatmapData.BreadthData.Minutes60);
                        break;
                }
            }
        }

        /// <summary>
        /// Splits tabs by the sign of the chosen timeframe's gauge value, sorts each half in
        /// descending order and appends the negatives after the positives. A zero value counts as
        /// positive. For gauge values 30, -10, 0 and -50, the result is 30, 0, -10, -50.
        /// </summary>
        private List<BreadthTabInfo> GetSortedHeatmapList(List<BreadthTabInfo> listToSort)
        {
            var listPositive = new List<BreadthTabInfo>();
            var listNegative = new List<BreadthTabInfo>();

            switch (HeatmapSortTimeframe)
            {
                case Timeframes.Weekly:
                    foreach (var breadthTab in listToSort)
                    {
                        if (breadthTab.BreadthData.Weekly.GaugeValue >= 0)
                        {
                            listPositive.Add(breadthTab);
                        }
                        else
                        {
                            listNegative.Add(breadthTab);
                        }
                    }

                    listPositive = listPositive.OrderByDescending(x => x.BreadthData.Weekly.GaugeValue).ToList();
                    listNegative = listNegative.OrderByDescending(x => x.BreadthData.Weekly.GaugeValue).ToList();
                    break;
                case Timeframes.Daily:
                    foreach (var breadthTab in listToSort)
                    {
                        if (breadthTab.BreadthData.Daily.GaugeValue >= 0)
                        {
                            listPositive.Add(breadthTab);
                        }
                        else
                        {
                            listNegative.Add(breadthTab);
                        }
                    }

                    listPositive = listPositive.OrderByDescending(x => x.BreadthData.Daily.GaugeValue).ToList();
                    listNegative = listNegative.OrderByDescending(x => x.BreadthData.Daily.GaugeValue).ToList();
                    break;
                case Timeframes.Minutes240:
                    foreach (var breadthTab in listToSort)
                    {
                        if (breadthTab.BreadthData.Minutes240.GaugeValue >= 0)
                        {
                            listPositive.Add(breadthTab);
                        }
                        else
                        {
                            listNegative.Add(breadthTab);
                        }
                    }

                    listPositive = listPositive.OrderByDescending(x => x.BreadthData.Minutes240.GaugeValue).ToList();
                    listNegative = listNegative.OrderByDescending(x => x.BreadthData.Minutes240.GaugeValue).ToList();
                    break;
                case Timeframes.Minutes60:
                    foreach (var breadthTab in listToSort)
                    {
                        if (breadthTab.BreadthData.Minutes60.GaugeValue >= 0)
                        {
                            listPositive.Add(breadthTab);
                        }
                        else
                        {
                            listNegative.Add(breadthTab);
                        }
                    }

                    listPositive = listPositive.OrderByDescending(x => x.BreadthData.Minutes60.GaugeValue).ToList();
                    listNegative = listNegative.OrderByDescending(x => x.BreadthData.Minutes60.GaugeValue).ToList();
                    break;
            }

            // Positives come first, so the strongest readings head the grid and the most negative
            // come last.
            listPositive.AddRange(listNegative);

            return listPositive;
        }

        private void FixTileColor(BreadthTabInfo tabInfo, double value)
        {
            if (value < 0)
            {
                value = -value;
            }
            // Uses the magnitude as a percentage and halves it, so the factor is always zero or
            // negative. A gauge value of -40 gives 40, and then -(40/100)/2 = -0.2. A value of 100
            // gives -0.5.
            var colorHexFactor = -(value / 100) / 2;
            tabInfo.ForegroundColor = Common.ChangeColorBrightness(tabInfo.ForegroundColor, colorHexFactor);
        }

        /// <summary>
        /// The tile info objects are kept in the stored lists and reused on every rebuild.
        /// Resetting ForegroundColor to the base green or red before calling FixTileColor stops
        /// brightness changes from building up across redraws.
        /// </summary>
        private void AddBreadthTabToList(BreadthTabInfo tabInfo, ExchangeCurrentBreadthPeriodInfo period)
        {
            // A tab is green unless its below percentage is higher than its above percentage; the
            // gauge value then only sets the brightness.
            if (IsBreadthPositive(period))
            {
                tabInfo.ForegroundColor = Constants.Colors.LightGreen;
                FixTileColor(tabInfo, period.GaugeValue);
            }
            else
            {
                tabInfo.ForegroundColor = Constants.Colors.LightRed;
                FixTileColor(tabInfo, period.GaugeValue);
            }

            // The tile is created only after the color is final, because it is given the same
            // tabInfo; ResetColor and ResetGauges are called once it is in the list box.
            var tab = new BreadthTab(this.mainWindow, tabInfo);
            LbHeatmap.Items.Add(tab);
            tab.ResetColor();
            tab.ResetGauges();
        }

        /// <summary>
        /// Resets all four sort brushes to white and then highlights the active one, so that only
        /// one button is marked at a time.
        /// </summary>
        private void SetActiveHeatmapSort()
        {
            this.Resources["HeatmapSortWeeklyBrush"] = new SolidColorBrush(Colors.White);
            this.Resources["HeatmapSortDailyBrush"] = new SolidColorBrush(Colors.White);
            this.Resources["HeatmapSort240Brush"] = new SolidColorBrush(Colors.White);
            this.Resources["HeatmapSort60Brush"] = new SolidColorBrush(Colors.White);

            switch (HeatmapSortTimeframe)
            {
                case Timeframes.Weekly:
                    this.Resources["HeatmapSortWeeklyBrush"] = new SolidColorBrush(Constants.Colors.ButtonActiveBorder);
                    break;
                case Timeframes.Daily:
                    this.Resources["HeatmapSortDailyBrush"] = new SolidColorBrush(Constants.Colors.ButtonActiveBorder);
                    // Only the Daily case also selects its control in code; the other timeframes
                    // rely on the click that triggered the sort.
                    this.CbxDaily.IsSelected = true;
                    break;
                case Timeframes.Minutes240:
                    this.Resources["HeatmapSort240Brush"] = new SolidColorBrush(Constants.Colors.ButtonActiveBorder);
                    break;
                case Timeframes.Minutes60:
                    this.Resources["HeatmapSort60Brush"] = new SolidColorBrush(Constants.Colors.ButtonActiveBorder);
                    break;
            }
        }

        /// <summary>
        /// Stores the new timeframe before sorting, since GetSortedHeatmapList and
        /// InitializeHeatmap both read the field rather than taking a parameter.
        /// </summary>
        private void SortHeatmap(Timeframes timeframe)
        {
            HeatmapSortTimeframe = timeframe;
            SetActiveHeatmapSort();

            switch (ActiveHeatmapType)
            {
                case TabType.ETF:
                    // Unlike RefreshHeatmap, this overwrites the stored list with its sorted copy.
                    EtfTabs = GetSortedHeatmapList(EtfTabs);
                    InitializeHeatmap(EtfTabs);
                    break;
                case TabType.Index:
                    IndicesTabs = GetSortedHeatmapList(IndicesTabs);
                    InitializeHeatmap(IndicesTabs);
                    break;
            }
        }

        /// <summary>
        /// Rebuilds both lists from scratch on each call. A breadth tab marked as both Index and
        /// ETF goes into both lists as two separate BreadthTabInfo objects, so each can be colored
        /// on its own.
        /// </summary>
        internal void CollectHeatmapData()
        {

            IndicesTabs.Clear();
            EtfTabs.Clear();

            foreach (var tab in this.mainWindow.PageScanner.Ribbon.SectionBreadth.MarketBreadth)
            {

                // Do not traverse linked tabs, add them only when they are Indicies & ETFs
                if (tab.TabTypes.Contains(TabType.Index))
                {
                    IndicesTabs.Add(new BreadthTabInfo(tab));
                }

                if (tab.TabTypes.Contains(TabType.ETF))
                {
                    EtfTabs.Add(new BreadthTabInfo(tab));
                }
            }
        }

        /// <summary>
        /// Recollects the data, draws the active list unsorted, and then SortHeatmap redraws it in
        /// sorted order using the current timeframe. Any active type other than ETF falls back to
        /// the indices list.
        /// </summary>
        internal void UpdateHeatGrid()
        {

            CollectHeatmapData();


            switch (ActiveHeatmapType)
            {
                case TabType.ETF:
                    InitializeHeatmap(EtfTabs);
                    break;
                default:
                    InitializeHeatmap(IndicesTabs);
                    break;
            }

            SortHeatmap(HeatmapSortTimeframe);
        }

        /// <summary>
        /// Equal percentages count as positive; only a strictly higher below percentage gives red.
        /// </summary>
        private bool IsBreadthPositive(ExchangeCurrentBreadthPeriodInfo breadth)
        {
            if (breadth.BelowPercent > breadth.AbovePercent)
            {
                return false;
            }
            return true;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// The four timeframe handlers fire on the preview mouse-up and differ only in the
        /// timeframe they pass to SortHeatmap.
        /// </summary>
        private void CbxWeekly_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SortHeatmap(Timeframes.Weekly);
        }

        private void CbxDaily_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SortHeatmap(Timeframes.Daily);
        }

        private void Cbx240_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SortHeatmap(Timeframes.Minutes240);
        }

        private void Cbx60_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SortHeatmap(Timeframes.Minutes60);
        }

        private void BtnLegendHeat_OnClick(object sender, RoutedEventArgs e)
        {
            // Opens the heat legend popup; it stays open until the close button handler runs.
            PopLegendHeat.IsOpen = true;
        }

        private void BtnCloseLegendHeat_OnClick(object sender, RoutedEventArgs e)
        {
            PopLegendHeat.IsOpen = false;
            // Marking the event handled stops the click from routing on to parent elements.
            e.Handled = true;
        }

        private void Hyperlink_OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Opens the link through the shell so the system's default handler loads it.
            // UseShellExecute must be true to start a URL this way on .NET Core and later.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            e.Handled = true;
        }

        #endregion

    }
}
