/*
 * Switches the main scanner window between its home page, matrix page, scanner page and heat grid,
 * and opens its modal dialogs. Most Navigate methods set the public activeNavItem and show or hide
 * a loading overlay according to a user permission. They then load filter conditions into the
 * target page and call a Show method, which hides the other pages and makes the target visible.
 * The home page shrinks the window to a fixed borderless size. Any other page maximizes it with a
 * normal frame, but only when it is leaving that borderless state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DRANOVAN.Scanner.Elements.Code.Data;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Data.Filtering;
using DRANOVAN.Scanner.Elements.CustomControls;
using DRANOVAN.Scanner.Elements.Windows;

namespace DRANOVAN.Scanner.Elements.Code.Helpers
{
    internal class NavigationHandler
    {
        private readonly ScannerWindow mainWindow;
        /// <summary>
        /// Records the page last navigated to. Both NavigateMyTrades and NavigateMatrix store
        /// Matrix here. ShowHeatmapScannerPage stores CustomList rather than a heat grid value.
        /// </summary>
        public Navigation activeNavItem;
        private readonly QuickNavPanel quickNavPanel;
        private readonly PageHeatGrid pageHeatGrid;
        private readonly PageHome pageHome;
        private readonly PageScanner pageScanner;
        private readonly PageMatrix pageMatrix;

        /// <summary>
        /// Reads the page and panel controls from the window once and keeps those instances. The
        /// window's page properties must therefore already be populated when the handler is
        /// constructed.
        /// </summary>
        public NavigationHandler(ScannerWindow mainWindow)
        {
            this.mainWindow = mainWindow;
            this.quickNavPanel = this.mainWindow.QuickNavPanel;
            this.pageHeatGrid = this.mainWindow.PageHeatGrid;
            this.pageHome = this.mainWindow.PageHome;
            this.pageScanner = this.mainWindow.PageScanner;
            this.pageMatrix = this.mainWindow.PageMatrix;
        }

        internal void NavigateHome()
        {
            ShowHomePage();
        }

        /// <summary>
        /// Uses the same matrix page as NavigateMatrix but starts from fresh conditions built from
        /// the application settings, with flag true, instead of saved ones. It then fills the grid
        /// with saved trades rather than matrix data.
        /// </summary>
        internal void NavigateMyTrades()
        {
            this.activeNavItem = Navigation.Matrix;

            // The breadth overlay is collapsed when breadth is permitted and visible when it is
            // not, so it covers the breadth section for users without that permission.
            if (this.mainWindow.UserPermissions.IsBreadthAllowed)
            {
                this.pageMatrix.Ribbon.SectionBreadth.LoadingOverlay.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.pageMatrix.Ribbon.SectionBreadth.LoadingOverlay.Visibility = Visibility.Visible;
            }

            // Selecting index 0 before reading SelectedValue makes the breadth values come from
            // the first metric. The combo needs at least one item whose value unboxes to int,
            // otherwise the cast throws.
            this.pageMatrix.Ribbon.SectionBreadth.CbxMetrics.SelectedIndex = 0;
            this.pageMatrix.Ribbon.SectionBreadth.SetBreadthValues((int)pageMatrix.Ribbon.SectionBreadth.CbxMetrics.SelectedValue);

            // SetSettingsValues runs after the conditions are replaced so that the page works from
            // the new object. The page is shown only after its data has been set.
            this.pageMatrix.FilterConditions = new FilterConditions(this.mainWindow.ApplicationSettings, true);
            this.pageMatrix.SetSettingsValues();
            this.pageMatrix.MatrixGrid.SetDataSavedTrades();
            this.ShowMatrixPage();
        }

        internal void NavigateMatrix()
        {
            this.activeNavItem = Navigation.Matrix;

            // The matrix page's own overlay follows the matrix permission. The breadth overlay
            // inside its ribbon follows the breadth permission separately.
            if (this.mainWindow.UserPermissions.IsMatrixAllowed)
            {
                this.pageMatrix.LoadingOverlay.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.pageMatrix.LoadingOverlay.Visibility = Visibility.Visible;
            }

            if (this.mainWindow.UserPermissions.IsBreadthAllowed)
            {
                this.pageMatrix.Ribbon.SectionBreadth.LoadingOverlay.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.pageMatrix.Ribbon.SectionBreadth.LoadingOverlay.Visibility = Visibility.Visible;
            }

            this.pageMatrix.Ribbon.SectionBreadth.CbxMetrics.SelectedIndex = 0;
            this.pageMatrix.Ribbon.SectionBreadth.SetBreadthValues((int)pageMatrix.Ribbon.SectionBreadth.CbxMetrics.SelectedValue);

            // Restores the matrix filters saved under the "matrixfilters" key, passing the page's
            // current conditions along in the same call.
            this.pageMatrix.FilterConditions = ConfigFileService.TryReadConfig("matrixfilters", this.pageMatrix.FilterConditions);
            this.pageMatrix.SetSettingsValues();
            this.pageMatrix.MatrixGrid.SetDataMatrix();
            this.ShowMatrixPage();
        }

        internal void NavigateScanner()
        {
            this.activeNavItem = Navigation.Dashboard;

            if (this.mainWindow.UserPermissions.IsScannerAllowed)
            {
                this.pageScanner.LoadingOverlay.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.pageScanner.LoadingOverlay.Visibility = Visibility.Visible;
            }

            if (this.mainWindow.UserPermissions.IsBreadthAllowed)
            {
                this.pageScanner.Ribbon.SectionBreadth.LoadingOverlay.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.pageScanner.Ribbon.SectionBreadth.LoadingOverlay.Visibility = Visibility.Visible;
            }

            this.pageScanner.Ribbon.SectionBreadth.CbxMetrics.SelectedIndex = 0;
            this.pageScanner.Ribbon.SectionBreadth.SetBreadthValues((int)pageScanner.Ribbon.SectionBreadth.CbxMetrics.SelectedValue);

            // Restores the scanner filters saved under "scannerfilters". It then empties their
            // instrument filters so that the dashboard is not narrowed to an instrument list.
            this.pageScanner.FilterConditions = ConfigFileService.TryReadConfig("scannerfilters", this.pageScanner.FilterConditions);
            this.pageScanner.FilterConditions.InstrumentFilters.Clear();
            // Among the Navigate methods, only this one makes the search panel and category
            // selector visible.
            this.pageScanner.Ribbon.SectionSorting.SortingPanel.SearchPanel.Visibility = Visibility.Visible;
            this.pageScanner.Ribbon.SectionSorting.SortingPanel.CbxCategories.Visibility = Visibility.Visible;
            this.pageScanner.SetSettingsValues();
            this.ShowFullScannerPage();
        }
        internal void NavigateForex()
        {
            this.activeNavItem = Navigation.Currencies;

            if (this.mainWindow.UserPermissions.IsForexAllowed)
            {
                this.pageScanner.LoadingOverlay.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.pageScanner.LoadingOverlay.Visibility = Visibility.Visible;
            }

            // Builds fresh conditions with flag false. Clearing the category filters before the
            // add leaves "Currencies" as the only category.
            this.pageScanner.FilterConditions = new FilterConditions(this.mainWindow.ApplicationSettings, false);
            this.pageScanner.FilterConditions.CategoryFilters.Clear();
            this.pageScanner.FilterConditions.CategoryFilters.Add("Currencies");
            this.pageScanner.SetSettingsValues();
            this.ShowCustomListScannerPage("FOREX", false);
        }

        internal void NavigateFutures()
        {
            this.activeNavItem = Navigation.Futures;

            if (this.mainWindow.UserPermissions.IsFuturesAllowed)
            {
                this.pageScanner.LoadingOverlay.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.pageScanner.LoadingOverlay.Visibility = Visibility.Visible;
            }

            // Same sequence as NavigateForex, except that the single category is "Futures" and the
            // permission checked is the futures one.
            this.pageScanner.FilterConditions = new FilterConditions(this.mainWindow.ApplicationSettings, false);
            this.pageScanner.FilterConditions.CategoryFilters.Clear();
            this.pageScanner.FilterConditions.CategoryFilters.Add("Futures");
            this.pageScanner.SetSettingsValues();
            this.ShowCustomListScannerPage("Futures", false);
        }

        internal void NavigateHeatGridETF()
        {
            // The heat grid overlay follows the ETF permission, and the grid is then refreshed for
            // the ETF tab.
            activeNavItem = Navigation.Etfs;
            if (mainWindow.UserPermissions.IsEtfHeatGridAllowed)
            {
                pageHeatGrid.LoadingOverlay.Visibility = Visibility.Collapsed;
            }
            else
            {
                pageHeatGrid.LoadingOverlay.Visibility = Visibility.Visible;
            }
            ShowHeatmap(TabType.ETF);
        }

        internal void NavigateHeatGridIndices()
        {
            // Same as the ETF heat grid path, but it checks the indices permission and refreshes
            // the Index tab.
            this.activeNavItem = Navigation.Indices;

            if (this.mainWindow.UserPermissions.IsIndicesHeatGridAllowed)
            {
                this.pageHeatGrid.LoadingOverlay.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.pageHeatGrid.LoadingOverlay.Visibility = Visibility.Visible;
            }

            this.ShowHeatmap(TabType.Index);
        }

        /// <summary>
        /// Assigns the caller's FilterConditions instance directly to the scanner page, so later
        /// changes the caller makes to it reach the page. activeNavItem becomes DynamicList inside
        /// ShowDynamicListScannerPage.
        /// </summary>
        internal void NavigateToDynamicList(FilterConditions filterConditions, string listTitle, string customFilterInfo, MarketSide side)
        {
            if (this.mainWindow.UserPermissions.IsScannerAllowed)
            {
                this.pageScanner.LoadingOverlay.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.pageScanner.LoadingOverlay.Visibility = Visibility.Visible;
            }

            this.pageScanner.FilterConditions = filterConditions;
            this.pageScanner.SetSettingsValues();
            this.ShowDynamicListScannerPage(listTitle, customFilterInfo, side);
        }

        internal void OpenQuickNavSettings()
        {
            // Opens modally, owned by the main window and kept on top. ShowDialog blocks until the
            // dialog closes, and the dialog gets the panel's current quick navigation list.
            QuickNavSettingsWindow quickNavDialog = new QuickNavSettingsWindow(this.mainWindow, this.quickNavPanel.QuickNavigationList) { Owner = this.mainWindow, Topmost = true };
            quickNavDialog.ShowDialog();
        }

        internal void OpenEditLists()
        {
            CustomListsEditWindow editDialog = new CustomListsEditWindow(this.mainWindow) { Owner = this.mainWindow, Topmost = true };
            editDialog.ShowDialog();
        }

        internal void OpenAddNewList()
        {
            // Starts the new list from conditions built with flag true, without the application
            // settings, and passes false as the dialog's third argument.
            CustomListsAddWindow addDialog = new CustomListsAddWindow(this.mainWindow, new FilterConditions(true), false) { Owner = this.mainWindow, Topmost = true };
            addDialog.ShowDialog();
        }

        internal void CloseOpenCharts()
        {
            // Iterates over a copy so that a Close handler which removes the window from
            // OpenCharts cannot alter the collection being enumerated. The Clear afterwards leaves
            // OpenCharts empty either way.
            var chartList = new List<Window>(this.mainWindow.OpenCharts);
            foreach (Window window in chartList)
            {
                window.Close();
            }
            this.mainWindow.OpenCharts.Clear();
        }

        /// <summary>
        /// The home page is the only page that hides the disclosure labels. The window is resized
        /// before the page becomes visible, and activeNavItem is set last.
        /// </summary>
        private void ShowHomePage()
        {
            this.mainWindow.LblDisclosure.Visibility = Visibility.Collapsed;
            this.mainWindow.LblDisclosureText.Visibility = Visibility.Collapsed;
            this.quickNavPanel.Visibility = Visibility.Visible;
            this.pageHeatGrid.Visibility = Visibility.Hidden;
            this.mainWindow.PageScanner.Visibility = Visibility.Hidden;
            this.mainWindow.PageMatrix.Visibility = Visibility.Hidden;

            this.SetHomePageVisuals();
            this.pageHome.Visibility = Visibility.Visible;
            activeNavItem = Navigation.Home;
        }

        /// <summary>
        /// Does not set activeNavItem, so callers record it before calling. The ribbon header is
        /// switched before the page is shown.
        /// </summary>
        internal void ShowMatrixPage()
        {
            this.SetMatrixHeader();
            this.mainWindow.LblDisclosure.Visibility = Visibility.Visible;
            this.mainWindow.LblDisclosureText.Visibility = Visibility.Visible;
            this.quickNavPanel.Visibility = Visibility.Visible;
            this.pageHeatGrid.Visibility = Visibility.Hidden;
            this.pageHome.Visibility = Visibility.Hidden;
            this.pageScanner.Visibility = Visibility.Hidden;

            this.SetScannerPageVisuals();
            this.mainWindow.PageMatrix.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Shows the scanner page with the dashboard header. The Navigate methods set filters and
        /// settings before calling this.
        /// </summary>
        internal void ShowFullScannerPage()
        {
            this.SetFullHeader();
            this.mainWindow.LblDisclosure.Visibility = Visibility.Visible;
            this.mainWindow.LblDisclosureText.Visibility = Visibility.Visible;
            this.quickNavPanel.Visibility = Visibility.Visible;
            this.pageHeatGrid.Visibility = Visibility.Hidden;
            this.pageHome.Visibility = Visibility.Hidden;
            this.mainWindow.PageMatrix.Visibility = Visibility.Hidden;

            this.SetScannerPageVisuals();
            this.mainWindow.PageScanner.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Like ShowFullScannerPage but leaves the ribbon header alone. The dynamic and custom list
        /// paths set their own header right after calling this.
        /// </summary>
        internal void ShowLimitedScannerPage()
        {
            this.mainWindow.LblDisclosure.Visibility = Visibility.Visible;
            this.mainWindow.LblDisclosureText.Visibility = Visibility.Visible;
            this.quickNavPanel.Visibility = Visibility.Visible;
            this.pageHeatGrid.Visibility = Visibility.Hidden;
            this.pageHome.Visibility = Visibility.Hidden;
            this.mainWindow.PageMatrix.Visibility = Visibility.Hidden;

            this.SetScannerPageVisuals();
            this.mainWindow.PageScanner.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Sets the navigation item first, then shows the page, then fills the header with the
        /// list's title, info text and market side.
        /// </summary>
        internal void ShowDynamicListScannerPage(string scannerTitle, string customListInfo, MarketSide side)
        {
            activeNavItem = Navigation.DynamicList;
            this.ShowLimitedScannerPage();
            this.SetDynamicListHeader(scannerTitle, customListInfo, side);
        }

        internal void ShowCustomListScannerPage(string scannerTitle, bool isCustom)
        {
            activeNavItem = Navigation.CustomList;
            this.ShowLimitedScannerPage();
            this.SetCustomListHeader(scannerTitle, isCustom);
        }

        /// <summary>
        /// Refreshes the grid for the requested tab before it becomes visible, so the page appears
        /// with that tab's data.
        /// </summary>
        private void ShowHeatmap(TabType heatmapType)
        {
            this.mainWindow.LblDisclosure.Visibility = Visibility.Visible;
            this.mainWindow.LblDisclosureText.Visibility = Visibility.Visible;
            this.mainWindow.PageMatrix.Visibility = Visibility.Hidden;
            this.mainWindow.PageScanner.Visibility = Visibility.Hidden;
            this.pageHome.Visibility = Visibility.Hidden;
            this.quickNavPanel.Visibility = Visibility.Visible;
            this.pageHeatGrid.RefreshHeatmap(heatmapType);
            this.SetScannerPageVisuals();
            this.pageHeatGrid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Shows the scanner page, not the heat grid page, under the heat grid header, and records
        /// the item as CustomList.
        /// </summary>
        internal void ShowHeatmapScannerPage()
        {
            this.mainWindow.LblDisclosure.Visibility = Visibility.Visible;
            this.mainWindow.LblDisclosureText.Visibility = Visibility.Visible;
            this.quickNavPanel.Visibility = Visibility.Visible;
            this.pageHeatGrid.Visibility = Visibility.Hidden;
            this.mainWindow.PageMatrix.Visibility = Visibility.Hidden;
            this.pageHome.Visibility = Visibility.Hidden;

            this.SetScannerPageVisuals();
            this.activeNavItem = Navigation.CustomList;
            this.SetHeatmapHeader();
            this.mainWindow.PageScanner.Visibility = Visibility.Visible;
        }

        private void SetHomePageVisuals()
        {
            // Restoring the Normal state first makes the fixed height and width below take effect
            // instead of the window staying maximized.
            this.mainWindow.WindowState = WindowState.Normal;
            this.mainWindow.MinHeight = 660;
            // One 70-pixel row is added for every 7 settings, counting 2 extra, with integer
            // division. For example, 12 settings give (12 + 2) / 7 = 2, so the height is 660 + 140
            // = 800. Four settings give 6 / 7 = 0, so the height is 660.
            int longestFilterGroup = (this.mainWindow.SettingsList.Count() + 2) / 7;
            this.mainWindow.Height = 660 + (70 * longestFilterGroup);

            // Caps tall layouts. For example, 40 settings give 42 / 7 = 6 and 660 + 420 = 1080,
            // which is cut back to 1000.
            if (this.mainWindow.Height > 1000)
            {
                this.mainWindow.Height = 1000;
            }
            this.mainWindow.Width = 800;
            this.mainWindow.WindowStyle = WindowStyle.None;
            this.mainWindow.ResizeMode = ResizeMode.NoResize;
        }

        private void SetScannerPageVisuals()
        {
            // Acts only while the window still has the home page's borderless frame, whatever page
            // the caller has already recorded.
            if (this.mainWindow.WindowStyle == WindowStyle.None)
            {
                // Maximizing, the normal frame and resizing are applied only on the change from
                // the home page. Moving between other pages keeps whatever size the user has set,
                // and ResizeDisclaimer runs only on this change.
                this.mainWindow.WindowState = WindowState.Maximized;
                this.mainWindow.WindowStyle = WindowStyle.SingleBorderWindow;
                this.mainWindow.ResizeMode = ResizeMode.CanResize;
                this.mainWindow.ResizeDisclaimer();
            }
        }

        /// <summary>
        /// The header helpers forward to the ribbon of the page that is about to be shown.
        /// </summary>
        private void SetMatrixHeader()
        {
            this.pageMatrix.Ribbon.ShowMatrixHeader();
        }

        private void SetFullHeader()
        {
            this.pageScanner.Ribbon.ShowDashboardHeader();
        }

        private void SetDynamicListHeader(string listName, string customListInfo, MarketSide side)
        {
            this.pageScanner.Ribbon.ShowDynamicListHeader(listName, customListInfo, side);
        }

        private void SetCustomListHeader(string listName, bool isCustom)
        {
            // Only the list name reaches the ribbon.
            this.pageScanner.Ribbon.ShowCustomListHeader(listName);
        }

        private void SetHeatmapHeader()
        {
            // The heat grid header is shown on the scanner page's ribbon, not on the heat grid
            // page.
            this.pageScanner.Ribbon.ShowHeatGridHeader();
        }
    }
}
