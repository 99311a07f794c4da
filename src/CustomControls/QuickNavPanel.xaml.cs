/*
 * Builds and maintains the scanner window's side navigation panel. Initialize takes the window's
 * navigation handler and wires each fixed button to a handler that forwards to it. It then syncs
 * the panel's custom lists with the window's settings list, shows or collapses buttons, and
 * rebuilds the custom and dynamic list entries from QuickNavigationList. A watch on the scroll
 * viewer's computed vertical scroll bar visibility gives the window's scanner page, heat grid page
 * and disclosure label a right margin equal to the scroll bar width while the bar is shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DRANOVAN.Scanner.Elements.Code.Data.Filtering;
using DRANOVAN.Scanner.Elements.Code.Data.Main;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Helpers;
using DRANOVAN.Scanner.Elements.Windows;

namespace DRANOVAN.Scanner.Elements.CustomControls
{
    public partial class QuickNavPanel
    {
        private NavigationHandler navigationHandler;
        private ScannerWindow mainWindow;
        /// <summary>
        /// Holds the visibility flags and list contents the panel is built from. It must be
        /// assigned before Initialize runs, because RefreshQuickNavSettings and PopulateNavigation
        /// read it without a null check.
        /// </summary>
        internal QuickNavSettings QuickNavigationList;

        public QuickNavPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Needs mainWindow to already provide NavigationHandler and SettingsList, since both are
        /// read here or in the refresh below; mainWindow is stored first for that reason.
        /// </summary>
        internal void Initialize(ScannerWindow mainWindow)
        {
            this.mainWindow = mainWindow;
            navigationHandler = mainWindow.NavigationHandler;
            // The nav labels are written white, for the dark navigation background.
            Background = new SolidColorBrush(Constants.Colors.ScannerNavigationBackground);
            Foreground = Brushes.White;

            // Each assignment adds the handler again, so the buttons are joined here once.
            NavHome.PrevLeftUp = BorderHome_OnMouseUp;
            // Some handler names do not match their buttons: the dashboard button uses the scanner
            // handler, and the Forex button uses the currencies handler.
            NavDash.PrevLeftUp = BorderScanner_OnMouseUp;
            NavMatrix.PrevLeftUp = BorderMatrix_OnMouseUp;
            NavMyTrades.PrevLeftUp = BorderMyTrades_OnMouseUp;
            NavIndices.PrevLeftUp = BorderIndices_OnMouseUp;
            NavEtfs.PrevLeftUp = BorderETF_OnMouseUp;
            NavForex.PrevLeftUp = BorderCurrencies_OnMouseUp;
            NavFutures.PrevLeftUp = BorderFutures_OnMouseUp;
            NavQuickNav.PrevLeftUp = BorderQuickNavSettings_OnMouseUp;
            NavEdit.PrevLeftUp = BorderEditLists_OnMouseUp;
            NavAddList.PrevLeftUp = BorderNewList_OnMouseUp;

            #region Set Nav Visibility

            // The refresh runs first so that stale custom lists are replaced or dropped before
            // PopulateNavigation builds buttons from them.
            RefreshQuickNavSettings();
            PopulateNavigation();
            #endregion Set Nav Visibility

            // ScrollViewer raises no event when its computed vertical scroll bar visibility
            // changes, so the dependency property descriptor is used to get a callback for that
            // property instead.
            var scrollViewerDpDescriptor = DependencyPropertyDescriptor.FromProperty(ScrollViewer.ComputedVerticalScrollBarVisibilityProperty, typeof(ScrollViewer));
            scrollViewerDpDescriptor.AddValueChanged(ScrollViewer, VerticalScrollBarVisibilityChanged);
        }

        private void VerticalScrollBarVisibilityChanged(object sender, EventArgs e)
        {
            // Both branches set all three margins, so each change fully restores the state.
            // Example: with a scroll bar width of 17, the three elements get a right margin of 17
            // while the bar shows and 0 once it collapses.
            if (ScrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
            {
                mainWindow.PageScanner.Margin = new Thickness(0, 0, SystemParameters.VerticalScrollBarWidth, 0);
                mainWindow.PageHeatGrid.Margin = new Thickness(0, 0, SystemParameters.VerticalScrollBarWidth, 0);
                mainWindow.LblDisclosureText.Margin = new Thickness(0, 0, SystemParameters.VerticalScrollBarWidth, 0);
            }
            else
            {
                mainWindow.PageScanner.Margin = new Thickness(0, 0, 0, 0);
                mainWindow.PageHeatGrid.Margin = new Thickness(0, 0, 0, 0);
                mainWindow.LblDisclosureText.Margin = new Thickness(0, 0, 0, 0);
            }
        }

        #region Navigation Methods
        /// <summary>
        /// These handlers are joined to their buttons through PrevLeftUp in Initialize.
        /// </summary>
        [Obfuscation(Exclude = true)]
        private void BorderHome_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            navigationHandler.NavigateHome();
        }
        [Obfuscation(Exclude = true)]
        private void BorderScanner_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            navigationHandler.NavigateScanner();
        }
        [Obfuscation(Exclude = true)]
        private void BorderMatrix_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            navigationHandler.NavigateMatrix();
        }
        [Obfuscation(Exclude = true)]
        private void BorderMyTrades_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            navigationHandler.NavigateMyTrades();
        }
        [Obfuscation(Exclude = true)]
        private void BorderCurrencies_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            navigationHandler.NavigateForex();
        }
        [Obfuscation(Exclude = true)]
        private void BorderFutures_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            navigationHandler.NavigateFutures();
        }
        [Obfuscation(Exclude = true)]
        private void BorderETF_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            // The ETF and Indices buttons go to heat grid navigation, while Forex and Futures have
            // their own navigate methods.
            navigationHandler.NavigateHeatGridETF();
        }
        [Obfuscation(Exclude = true)]
        private void BorderIndices_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            navigationHandler.NavigateHeatGridIndices();
        }
        [Obfuscation(Exclude = true)]
        private void BorderNewList_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            navigationHandler.OpenAddNewList();
        }
        [Obfuscation(Exclude = true)]
        private void BorderQuickNavSettings_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            navigationHandler.OpenQuickNavSettings();
        }
        [Obfuscation(Exclude = true)]
        private void BorderEditLists_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            navigationHandler.OpenEditLists();
        }
        #endregion

        #region Navigation Visibility

        /// <summary>
        /// Can be called again after settings change. Every button's visibility is set in both
        /// branches, and both list boxes are cleared before refilling, so repeated calls do not
        /// stack entries.
        /// </summary>
        internal void PopulateNavigation()
        {
            // Only these six fixed buttons and the list buttons built below get the window as
            // parent; Home, QuickNav, Edit and AddList are not given one here.
            NavDash.SetParent(mainWindow);
            NavMatrix.SetParent(mainWindow);
            NavEtfs.SetParent(mainWindow);
            NavForex.SetParent(mainWindow);
            NavFutures.SetParent(mainWindow);
            NavIndices.SetParent(mainWindow);
            // Collapsed is used rather than Hidden, so a button that is turned off takes no space
            // and the buttons below it move up.
            if (QuickNavigationList.ShowDash)
            {
                NavDash.Visibility = Visibility.Visible;
            }
            else
            {
                NavDash.Visibility = Visibility.Collapsed;
            }

            // Heat grid buttons need both the user flag and application support for that grid
            // type. For example, ShowMatrix true with TabType.Matrix missing from
            // SupportedHeatGrids still collapses the button.
            if (QuickNavigationList.ShowMatrix && Constants.Application.SupportedHeatGrids.Contains(TabType.Matrix))
            {
                NavMatrix.Visibility = Visibility.Visible;
            }
            else
            {
                NavMatrix.Visibility = Visibility.Collapsed;
            }

            if (QuickNavigationList.ShowEtfs && Constants.Application.SupportedHeatGrids.Contains(TabType.ETF))
            {
                NavEtfs.Visibility = Visibility.Visible;
            }
            else
            {
                NavEtfs.Visibility = Visibility.Collapsed;
            }
            if (QuickNavigationList.ShowForex && Constants.Application.SupportedHeatGrids.Contains(TabType.Forex))
            {
                NavForex.Visibility = Visibility.Visible;
            }
            else
            {
                NavForex.Visibility = Visibility.Collapsed;
            }

            if (QuickNavigationList.ShowFutures && Constants.Application.SupportedHeatGrids.Contains(TabType.Futures))
            {
                NavFutures.Visibility = Visibility.Visible;
            }
            else
            {
                NavFutures.Visibility = Visibility.Collapsed;
            }

            // The Indices button is checked against TabType.Index.
            if (QuickNavigationList.ShowIndices && Constants.Application.SupportedHeatGrids.Contains(TabType.Index))
            {
                NavIndices.Visibility = Visibility.Visible;
            }
            else
            {
                NavIndices.Visibility = Visibility.Collapsed;
            }

            // These three setting buttons, like the dashboard button, follow only their flag.
            if(QuickNavigationList.ShowQuickNav)
            {
                NavQuickNav.Visibility = Visibility.Visible;
            }
            else
            {
                NavQuickNav.Visibility = Visibility.Collapsed;
            }

            if(QuickNavigationList.ShowEditLists)
            {
                NavEdit.Visibility = Visibility.Visible;
            }
            else
            {
                NavEdit.Visibility = Visibility.Collapsed;
            }
            
            if(QuickNavigationList.ShowAddList)
            {
                NavAddList.Visibility = Visibility.Visible;
            }
            else
            {
                NavAddList.Visibility = Visibility.Collapsed;
            }
            // One NavButton per entry, in list order. After RefreshQuickNavSettings, replaced
            // entries sit at the end of CustomLists, so their buttons appear last.
            LbCustomLists.Items.Clear();
            foreach (var filter in QuickNavigationList.CustomLists)
            {
                var customList = new NavButton(filter);
                customList.SetParent(mainWindow);

                LbCustomLists.Items.Add(customList);
            }

            LbDynamicLists.Items.Clear();
            foreach (var list in QuickNavigationList.DynamicLists)
            {
                var dynamicList = new NavButton(list);
                dynamicList.SetParent(mainWindow);

                LbDynamicLists.Items.Add(dynamicList);
            }
        }
        #endregion Navigation Visibility

        /// <summary>
        /// Aligns QuickNavigationList.CustomLists with mainWindow.SettingsList by Id. Matching
        /// entries are swapped for the settings list's current objects, and entries with no
        /// matching Id are dropped. Settings lists not already in CustomLists are not added.
        /// </summary>
        internal void RefreshQuickNavSettings()
        {
            // Replacing by remove then add moves the entry to the end. Example: CustomLists [A, B,
            // C] with SettingsList [B', A'] becomes [A, C, B'], then [C, B', A'].
            foreach (FilterConditions customList in mainWindow.SettingsList)
            {
                // SingleOrDefault throws if two CustomLists entries share an Id, so Ids there must
                // be unique.
                FilterConditions existingCustomList = QuickNavigationList.CustomLists.SingleOrDefault(x => x.Id == customList.Id);
                if (existingCustomList != null)
                {
                    QuickNavigationList.CustomLists.Remove(existingCustomList);
                    QuickNavigationList.CustomLists.Add(customList);
                }
            }
            // This iterates over a copy, because removing from CustomLists while enumerating it
            // would throw. If SettingsList is empty, All is true for every entry and CustomLists
            // ends up empty.
            List<FilterConditions> filterConditions = new List<FilterConditions>(QuickNavigationList.CustomLists);
            foreach (FilterConditions quickNavList in filterConditions)
            {
                if (mainWindow.SettingsList.All(x => x.Id != quickNavList.Id))
                {
                    FilterConditions ExistingQuickNavList = QuickNavigationList.CustomLists.SingleOrDefault(x => x.Id == quickNavList.Id);
                    QuickNavigationList.CustomLists.Remove(ExistingQuickNavList);
                }
            }
        }
    }
}
