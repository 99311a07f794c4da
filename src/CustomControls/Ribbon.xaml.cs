/*
 * Switches the ribbon's sections between page layouts. Initialize sets up the matrix settings and
 * top signals sections for the matrix page, or the sorting section otherwise, and sets up the
 * breadth section in both cases; Update refreshes the same split. Each Show...Header method sets
 * visibility, enabled state and titles for one view: matrix, dashboard, heat grid, custom list or
 * dynamic list. Each method touches only its own set of elements, so anything it leaves alone
 * keeps the state the previous Show call gave it. For example, bullish and bearish icons set by
 * ShowDynamicListHeader are not reset by ShowMatrixHeader.
 */
using System.Windows;
using System.Windows.Controls;
using DRANOVAN.Scanner.Elements.Code.Data.Breadth;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Helpers;
using DRANOVAN.Scanner.Elements.Windows;

namespace DRANOVAN.Scanner.Elements.CustomControls
{
    public partial class Ribbon
    {
        private ScannerWindow mainWindow;

        public Ribbon()
        {
            InitializeComponent();
        }

        /// <summary>
        /// isPageMatrix decides which sections are set up; the other sections are never initialized
        /// on this instance.
        /// </summary>
        internal void Initialize(ScannerWindow mainWindow, bool isPageMatrix)
        {
            this.mainWindow = mainWindow;
            if (isPageMatrix)
            {
                SectionMatrixSettings.Initialize(this.mainWindow);
                SectionMatrixTopSignals.Initialize(this.mainWindow);
            }
            else
            {
                SectionSorting.Initialize(this.mainWindow);
            }

            SectionBreadth.Initialize(this.mainWindow);
        }

        /// <summary>
        /// Pass the same flag as to Initialize, since the matrix sections are only set up when it
        /// was true. The sorting section is not refreshed here in either case.
        /// </summary>
        internal void Update(bool isMatrix)
        {
            if (isMatrix)
            {
                SectionMatrixSettings.Update();
                SectionMatrixTopSignals.Update();
            }
            SectionBreadth.Update();
        }

        /// <summary>
        /// Hides the sorting section and shows both matrix sections, while keeping the breadth
        /// gauges and metrics selector visible.
        /// </summary>
        internal void ShowMatrixHeader()
        {
            SectionBreadth.LblScannerTitleContainer.Visibility = Visibility.Collapsed;
            SectionBreadth.GaugesPanel.Visibility = Visibility.Visible;
            SectionBreadth.CbxMetrics.Visibility = Visibility.Visible;
            SectionSorting.Visibility = Visibility.Collapsed;
            SectionMatrixSettings.Visibility = Visibility.Visible;
            SectionMatrixTopSignals.Visibility = Visibility.Visible;
            // The title names the selected exchange only when the selection is
            // ExchangeCurrentBreadthData. With no such selection the previous title stays, unlike
            // ShowHeatGridHeader, which falls back to a generic title.
            ExchangeCurrentBreadthData selected = SectionBreadth.CbxMetrics.SelectedItem as ExchangeCurrentBreadthData;
            if (selected != null)
                SectionBreadth.LblBreadthSectionTitle.Content = string.Format("DRANOVAN Breadth Charts and Odometers for {0}", selected.Title);
        }

        /// <summary>
        /// Full sorting view: the search box and categories are shown, all four timeframe sort
        /// buttons are enabled and the overlay is removed.
        /// </summary>
        internal void ShowDashboardHeader()
        {
            SectionSorting.Visibility = Visibility.Visible;
            SectionMatrixSettings.Visibility = Visibility.Collapsed;
            SectionMatrixTopSignals.Visibility = Visibility.Collapsed;
            SectionBreadth.LblScannerTitleContainer.Visibility = Visibility.Collapsed;
            SectionBreadth.GaugesPanel.Visibility = Visibility.Visible;
            SectionSorting.SortingPanel.SearchPanel.Visibility = Visibility.Visible;
            SectionBreadth.CbxMetrics.Visibility = Visibility.Visible;
            SectionSorting.SortingPanel.CbxCategories.Visibility = Visibility.Visible;
            SectionSorting.SortWeekly.IsEnabled = true;
            SectionSorting.SortDaily.IsEnabled = true;
            SectionSorting.Sort240.IsEnabled = true;
            SectionSorting.Sort60.IsEnabled = true;
            SectionSorting.Overlay.Visibility = Visibility.Collapsed;

            ExchangeCurrentBreadthData selected = SectionBreadth.CbxMetrics.SelectedItem as ExchangeCurrentBreadthData;
            if (selected != null)
                SectionBreadth.LblBreadthSectionTitle.Content = string.Format("DRANOVAN Breadth Charts and Odometers for {0}", selected.Title);
        }

        /// <summary>
        /// Same as the dashboard view, except that the metrics selector, category box and search
        /// panel are collapsed.
        /// </summary>
        internal void ShowHeatGridHeader()
        {
            SectionSorting.Visibility = Visibility.Visible;
            SectionMatrixSettings.Visibility = Visibility.Collapsed;
            SectionMatrixTopSignals.Visibility = Visibility.Collapsed;
            SectionBreadth.LblScannerTitleContainer.Visibility = Visibility.Collapsed;
            SectionBreadth.GaugesPanel.Visibility = Visibility.Visible;
            SectionBreadth.CbxMetrics.Visibility = Visibility.Collapsed;
            SectionSorting.SortingPanel.CbxCategories.Visibility = Visibility.Collapsed;
            SectionSorting.SortWeekly.IsEnabled = true;
            SectionSorting.SortDaily.IsEnabled = true;
            SectionSorting.Sort240.IsEnabled = true;
            SectionSorting.Sort60.IsEnabled = true;
            SectionSorting.Overlay.Visibility = Visibility.Collapsed;
            SectionSorting.SortingPanel.SearchPanel.Visibility = Visibility.Collapsed;


            // The metrics selector is collapsed in this view, but its SelectedItem is still read,
            // so the title follows the last selection made in another view.
            ExchangeCurrentBreadthData selected = SectionBreadth.CbxMetrics.SelectedItem as ExchangeCurrentBreadthData;
            if (selected != null)
                SectionBreadth.LblBreadthSectionTitle.Content = string.Format("DRANOVAN Breadth Charts and Odometers for {0}", selected.Title);
            else
                SectionBreadth.LblBreadthSectionTitle.Content = "DRANOVAN Breadth Charts and Odometers";

        }

        /// <summary>
        /// listName must not be null, because ToUpper is called on it. The gauges and search panel
        /// are Hidden rather than Collapsed, so they keep their layout space while the list title
        /// is shown.
        /// </summary>
        internal void ShowCustomListHeader(string listName)
        {
            SectionSorting.Visibility = Visibility.Visible;
            SectionMatrixSettings.Visibility = Visibility.Collapsed;
            SectionMatrixTopSignals.Visibility = Visibility.Collapsed;
            SectionSorting.SortingPanel.CbxCategories.Visibility = Visibility.Collapsed;
            SectionSorting.SortWeekly.IsEnabled = true;
            SectionSorting.SortDaily.IsEnabled = true;
            SectionSorting.Sort240.IsEnabled = true;
            SectionSorting.Sort60.IsEnabled = true;
            SectionSorting.Overlay.Visibility = Visibility.Collapsed;
            SectionSorting.SortingPanel.SearchPanel.Visibility = Visibility.Hidden;
            SectionBreadth.GaugesPanel.Visibility = Visibility.Hidden;
            SectionBreadth.LblScannerTitle.Content = listName.ToUpper();
            SectionBreadth.LblScannerTitleContainer.Visibility = Visibility.Visible;
            SectionBreadth.BtnLegend.Visibility = Visibility.Collapsed;
            SectionBreadth.imgBullish.Visibility = Visibility.Collapsed;
            SectionBreadth.imgBearish.Visibility = Visibility.Collapsed;
            SectionBreadth.LoadingOverlay.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// listName must not be null. Dynamic lists disable the four timeframe sort buttons and
        /// show the sorting overlay over them. They also show the category box and legend and fill
        /// in the sort info text.
        /// </summary>
        internal void ShowDynamicListHeader(string listName, string customListInfo, MarketSide side)
        {
            SectionSorting.Visibility = Visibility.Visible;
            SectionMatrixSettings.Visibility = Visibility.Collapsed;
            SectionMatrixTopSignals.Visibility = Visibility.Collapsed;
            SectionSorting.SortingPanel.CbxCategories.Visibility = Visibility.Visible;
            SectionSorting.SortWeekly.IsEnabled = false;
            SectionSorting.SortDaily.IsEnabled = false;
            SectionSorting.Sort240.IsEnabled = false;
            SectionSorting.Sort60.IsEnabled = false;
            SectionSorting.Overlay.Visibility = Visibility.Visible;
            SectionSorting.SortingPanel.SearchPanel.Visibility = Visibility.Collapsed;
            SectionBreadth.GaugesPanel.Visibility = Visibility.Hidden;
            SectionBreadth.LblScannerTitle.Content = listName.ToUpper();
            SectionBreadth.LblCustomSortInfoTitle.Content = listName.ToUpper();
            SectionBreadth.LblScannerTitleContainer.Visibility = Visibility.Visible;
            SectionBreadth.BtnLegend.Visibility = Visibility.Visible;
            SectionBreadth.CustomSortInfo.Text = customListInfo;
            SectionBreadth.LoadingOverlay.Visibility = Visibility.Collapsed;

            // A MarketSide value outside these three cases leaves both icons as they were.
            switch (side)
            {
                case MarketSide.Bullish:
                    SectionBreadth.imgBullish.Visibility = Visibility.Visible;
                    SectionBreadth.imgBearish.Visibility = Visibility.Collapsed;
                    break;
                case MarketSide.Bearish:
                    SectionBreadth.imgBullish.Visibility = Visibility.Collapsed;
                    SectionBreadth.imgBearish.Visibility = Visibility.Visible;
                    break;
                case MarketSide.None:
                    SectionBreadth.imgBullish.Visibility = Visibility.Collapsed;
                    SectionBreadth.imgBearish.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        private void SectionSorting_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
