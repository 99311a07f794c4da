/*
 * Edits a custom list in place of the scanner page's instrument filter. The constructor parks the
 * page's filter list and puts a copy of the list's instruments there, so the search panel and the
 * remove button both change that working copy. Closing always restores the parked list and
 * refilters the scanner grid, whether or not Save ran. Save alone copies the working instruments
 * back into the list and persists the settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DRANOVAN.Scanner.Elements.Code.Data.Filtering;
using DRANOVAN.Scanner.Elements.Code.Data.Main;
using static DRANOVAN.Scanner.Elements.Code.Helpers.Common;

namespace DRANOVAN.Scanner.Elements.Windows
{
    /// <summary>
    /// Edits the title and instruments of a new or stored custom list. While open, the scanner
    /// page's instrument filter holds the list's instruments, so the search panel adds to them.
    /// </summary>
    public partial class CustomListsAddWindow : Window
    {
        private ScannerWindow mainWindow;
        private FilterConditions list;
        private bool isEdit;
        /// <summary>
        /// The page's own filter list, held here while the window is open and put back by OnClosed.
        /// </summary>
        private List<DataEntry> pageInstruments;

        public CustomListsAddWindow(ScannerWindow mainWindow, FilterConditions list, bool isEdit)
        {
            InitializeComponent();
            this.mainWindow = mainWindow;
            this.list = list;
            this.isEdit = isEdit;
            TbTitle.Text = list.FilterTitle;

            pageInstruments = mainWindow.PageScanner.FilterConditions.InstrumentFilters;
            // A copy, so removals change nothing in the stored list until Save; Cancel just drops
            // the copy.
            mainWindow.PageScanner.FilterConditions.InstrumentFilters = new List<DataEntry>(list.InstrumentFilters);
            // The view shows the same list object that gets edited, so changes appear only after
            // UpdateGrid.
            LvInstruments.ItemsSource = mainWindow.PageScanner.FilterConditions.InstrumentFilters;

            SearchPanel.SetParent(mainWindow);
            SearchPanel.PopulateSymbols();

            mainWindow.CustomListsAddWindow = this;
            Closed += OnClosed;
        }

        /// <summary>
        /// Shows the instruments added or removed since the last refresh.
        /// </summary>
        internal void UpdateGrid()
        {
            CollectionViewSource.GetDefaultView(LvInstruments.ItemsSource).Refresh();
        }

        private void OnClosed(object sender, EventArgs e)
        {
            mainWindow.PageScanner.FilterConditions.InstrumentFilters = pageInstruments;
            // Re-applies the page's restored instruments, since the grid may have been filtered by
            // the working copy.
            mainWindow.PageScanner.ScannerGrid.FilterGrid();
            mainWindow.CustomListsAddWindow = null;
        }

        private void BtnRemoveInstrument_OnClick(object sender, RoutedEventArgs e)
        {
            var symbol = ((Button)sender).CommandParameter.ToString();
            // Removes every entry with that symbol, duplicates included.
            mainWindow.PageScanner.FilterConditions.InstrumentFilters.RemoveAll(x => x.Symbol == symbol);
            UpdateGrid();
        }

        private void BtnSave_OnClick(object sender, RoutedEventArgs e)
        {
            var title = TbTitle.Text.Trim();
            // Titles are the key the remove paths look lists up by, so they stay unique.
            if (title.Length == 0 || mainWindow.SettingsList.Any(x => x != list && x.FilterTitle == title))
            {
                MessageBox.Show(this, "Please enter a title that no other list has.");
                return;
            }

            list.FilterTitle = title;
            // A fresh copy, so the stored list doesn't share the working list that OnClosed swaps
            // out.
            list.InstrumentFilters = new List<DataEntry>(mainWindow.PageScanner.FilterConditions.InstrumentFilters);
            // An edited list is already in SettingsList.
            if (!isEdit)
                mainWindow.SettingsList.Add(list);

            SaveSettings(mainWindow.SettingsList);
            mainWindow.PageHome.PopulateCustomLists();
            mainWindow.QuickNavPanel.RefreshQuickNavSettings();
            SaveQuickNav(mainWindow.QuickNavPanel.QuickNavigationList);
            mainWindow.QuickNavPanel.PopulateNavigation();
            Close();
        }

        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
