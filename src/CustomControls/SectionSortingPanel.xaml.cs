/*
 * A user control that lets the user choose instrument categories and visible grid columns for
 * either the scanner page or the matrix page, chosen once by Initialize through IsMatrixPanel.
 * Initialize copies the data provider's categories into the panel's own list, fills the column
 * drop-down for the chosen grid, then calls SetSettingsValues. SetSettingsValues mirrors the
 * page's stored category filters and column list into the check boxes and column visibility while
 * isResetingSettings keeps the check-box handlers idle. Later check-box changes edit the page's
 * lists, refilter the grids and save settings. On the matrix panel, a report button builds a
 * report from the matrix rows that pass the filters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DRANOVAN.Scanner.Elements.Code.Data.Filtering;
using DRANOVAN.Scanner.Elements.Code.Data.Main;
using DRANOVAN.Scanner.Elements.Code.Helpers;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Windows;

namespace DRANOVAN.Scanner.Elements.CustomControls
{
    /// <summary>
    /// Interaction logic for SectionSortingPanel.xaml
    /// </summary>
    public partial class SectionSortingPanel : UserControl
    {
        private ScannerWindow mainWindow;
        private PageScanner pageScanner;
        private PageMatrix pageMatrix;
        /// <summary>
        /// True only while SetSettingsValues runs. Both Checked handlers test it, so items the
        /// panel ticks itself do not edit or save filters or columns.
        /// </summary>
        private bool isResetingSettings = false;
        private bool isClearingSorting = false;
        /// <summary>
        /// Filled by Initialize with one CreateCopy result per provider category and used as the
        /// category drop-down's item source. It is null until Initialize runs.
        /// </summary>
        public List<Category> CategoriesList { get; private set; }
        /// <summary>
        /// Picks which page, grid and column list every method below reads and writes.
        /// </summary>
        public bool IsMatrixPanel { get; set; }

        public SectionSortingPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must run before any handler fires, because the handlers use the window and page fields
        /// set here. The panel kind is fixed at this point.
        /// </summary>
        internal void Initialize(ScannerWindow mainWindow, bool isMatrixPanel)
        {
            this.mainWindow = mainWindow;
            this.pageScanner = this.mainWindow.PageScanner;
            this.pageMatrix = this.mainWindow.PageMatrix;
            this.IsMatrixPanel = isMatrixPanel;

            CategoriesList = new List<Category>();
            foreach (var ic in this.mainWindow.DataProvider.InstrumentCategories)
            {
                CategoriesList.Add(ic.CreateCopy());
            }
            CbxCategories.ItemsSource = CategoriesList;
            
            // The matrix panel has no symbol search. The scanner panel has no report button, and
            // its search panel is wired to the window and filled with symbols.
            if (isMatrixPanel)
            {
                CbxColumns.ItemsSource = Common.GetMatrixColumnsList();
                this.SearchPanel.Visibility = Visibility.Collapsed;
            }
            else
            {
                CbxColumns.ItemsSource = Common.GetScannerColumnsList();
                BtnReport.Visibility = Visibility.Collapsed;
                this.SearchPanel.SetParent(this.mainWindow);
                this.SearchPanel.PopulateSymbols();
            }

            SetSettingsValues();
        }

        #region Settings Needed

        /// <summary>
        /// Clears every check and hides every listed column first. It then re-checks each category
        /// named in the page's filters and shows each column in its ColumnsList, and finally
        /// refilters that page's grid once.
        /// </summary>
        internal void SetSettingsValues()
        {
            isResetingSettings = true;

            ClearSettingsValues();

            List<string> categoryFilters;
            List<int> columnsList;
            if (IsMatrixPanel)
            {
                // A copy of the filter names is iterated rather than the page's own list.
                categoryFilters = new List<string>(pageMatrix.FilterConditions.CategoryFilters);
                columnsList = pageMatrix.ColumnsList;
            }
            else
            {
                categoryFilters = new List<string>(pageScanner.FilterConditions.CategoryFilters);
                columnsList = pageScanner.ColumnsList;
            }

            foreach (var categoryFilter in categoryFilters)
            {
                // Only non-header categories can match, and filter names not in the list are
                // skipped. SingleOrDefault throws if two non-header categories share a name.
                var cat = CategoriesList.Where(x => x.IsHeader == false).SingleOrDefault(x => x.Name == categoryFilter);
                if (cat != null)
                {
                    foreach (var item in CbxCategories.Items)
                    {
                        if (((Category)item).Name == cat.Name && !((Category)item).IsHeader)
                        {
                            ((Category)item).IsChecked = true;
                            break;
                        }
                    }
                };
            }
            // Fixed caption, so the closed combo shows a title rather than an item.
            this.CbxCategories.Text = "Instruments";
            
            foreach (var item in columnsList)
            {
                foreach (CheckComboBoxItem ccbItem in CbxColumns.Items)
                {
                    // Tags hold column indices as strings, so column 3 matches the item tagged
                    // "3".
                    if (ccbItem.Tag == item.ToString())
                    {
                        ccbItem.IsChecked = true;
                        HideShowColumn(true, item);

                        // Setting the item alone may not reach a check box that is already
                        // generated. The container is null when the drop-down was never opened,
                        // and a zero ActualHeight means it is not laid out. In both cases only the
                        // item is changed.
                        var cb = CbxColumns.ItemContainerGenerator.ContainerFromItem(ccbItem) as ComboBoxItem;
                        if(cb != null && cb.ActualHeight != 0)
                        { 
                            var ckb = Common.FindVisualChildByName<CheckBox>(cb, "CkbColumns");
                            ckb.IsChecked = true;
                        }
                        break;
                    }
                }
            }

            if (IsMatrixPanel)
            {
                this.pageMatrix.MatrixGrid.FilterGrid();
            }
            else
            { 
                this.pageScanner.ScannerGrid.FilterGrid();
            }

            isResetingSettings = false;
        }

        /// <summary>
        /// Hides every column the drop-down lists and unchecks every category. A Tag that is not an
        /// integer makes int.Parse throw a FormatException.
        /// </summary>
        internal void ClearSettingsValues()
        {
            foreach (CheckComboBoxItem item in CbxColumns.Items)
            {
                item.IsChecked = false;
                var index = int.Parse(item.Tag);
                HideShowColumn(false, index);
            }
            foreach (Category item in CbxCategories.Items)
            {
                item.IsChecked = false;
            }
        }
        
        #endregion

        #region Grid Changes
        /// <summary>
        /// columnIndex is a position in the grid's Columns collection. An index outside it throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void HideShowColumn(bool show, int columnIndex)
        {
            if (show)
            {
                if (IsMatrixPanel)
                {
                    this.pageMatrix.MatrixGrid.DataGrid.Columns[columnIndex].Visibility = Visibility.Visible;
                }
                else
                {
                    this.pageScanner.ScannerGrid.DataGrid.Columns[columnIndex].Visibility = Visibility.Visible;
                }
            }
            else
            {
                if (IsMatrixPanel)
                {
                    this.pageMatrix.MatrixGrid.DataGrid.Columns[columnIndex].Visibility = Visibility.Hidden;
                }
                else
                {
                    this.pageScanner.ScannerGrid.DataGrid.Columns[columnIndex].Visibility = Visibility.Hidden;
                }
                    
            }
        }
        #endregion

        #region Filter Changes

        /// <summary>
        /// The filter list is replaced by a new, deduplicated instance before the name is appended.
        /// Code still holding the old list reference will not see the change.
        /// </summary>
        private void AddFilterCategory(string category)
        {
            if (IsMatrixPanel)
            {
                // The binding also raises Checked when the drop-down first opens, so a category is
                // added only when the list lacks it and each name appears once.
                this.pageMatrix.FilterConditions.CategoryFilters = new List<string>(this.pageMatrix.FilterConditions.CategoryFilters.Distinct().ToList());
                if (!this.pageMatrix.FilterConditions.CategoryFilters.Contains(category))
                    this.pageMatrix.FilterConditions.CategoryFilters.Add(category);
            }
            else
            {
                this.pageScanner.FilterConditions.CategoryFilters = new List<string>(this.pageScanner.FilterConditions.CategoryFilters.Distinct().ToList());
                if (!this.pageScanner.FilterConditions.CategoryFilters.Contains(category))
                    this.pageScanner.FilterConditions.CategoryFilters.Add(category);
            }
        }

        /// <summary>
        /// List.Remove drops only the first match, so deduplicating first makes sure the name
        /// leaves the list entirely.
        /// </summary>
        private void RemoveFilterCategory(string category)
        {
            if (IsMatrixPanel)
            {
                this.pageMatrix.FilterConditions.CategoryFilters = new List<string>(this.pageMatrix.FilterConditions.CategoryFilters.Distinct().ToList());
                this.pageMatrix.FilterConditions.CategoryFilters.Remove(category);
            }
            else
            {
                this.pageScanner.FilterConditions.CategoryFilters = new List<string>(this.pageScanner.FilterConditions.CategoryFilters.Distinct().ToList());
                this.pageScanner.FilterConditions.CategoryFilters.Remove(category);
            }
        }

       
        #endregion

        #region Events

        /// <summary>
        /// Puts the caption back after the drop-down closes.
        /// </summary>
        private void CbxCategories_OnDropDownClosed(object sender, EventArgs e)
        {
            this.CbxCategories.Text = "Instruments";  
        }
        
        /// <summary>
        /// Handles both ticking and unticking. The Tag carries the category name, so a tick on
        /// "Forex" adds "Forex" and an untick removes it. An indeterminate (null) state changes no
        /// filter.
        /// </summary>
        private void CkbCategory_OnChecked(object sender, RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;
            if (checkbox.IsChecked != null && !isResetingSettings)
            {
                if ((bool)checkbox.IsChecked)
                {
                    AddFilterCategory(checkbox.Tag.ToString());
                }
                else
                {
                    RemoveFilterCategory(checkbox.Tag.ToString());
                }

                // Both pages' filters are written to their config files only while the Dashboard
                // or Matrix view is active. Both grids are refiltered in any case.
                switch (mainWindow.NavigationHandler.activeNavItem)
                {
                    case Code.Data.Enums.Navigation.Dashboard:
                    case Code.Data.Enums.Navigation.Matrix:
                        ConfigFileService.OverwriteConfig<FilterConditions>("scannerfilters", pageScanner.FilterConditions);
                        ConfigFileService.OverwriteConfig<FilterConditions>("matrixfilters", pageMatrix.FilterConditions);
                        break;
                } 

                pageMatrix.MatrixGrid.FilterGrid();
                pageScanner.ScannerGrid.FilterGrid();
            }

            // Runs outside the guard above, so on every call the application settings are rebuilt
            // from the scanner and matrix filter lists and saved, even during SetSettingsValues.
            this.mainWindow.ApplicationSettings.CategoryFilters.Clear();

            foreach (var category in this.pageScanner.FilterConditions.CategoryFilters)
            {
                this.mainWindow.ApplicationSettings.CategoryFilters.Add(category);
            }

            this.mainWindow.ApplicationSettings.MatrixCategoryFilters.Clear();

            foreach (var category in this.pageMatrix.FilterConditions.CategoryFilters)
            {
                this.mainWindow.ApplicationSettings.MatrixCategoryFilters.Add(category);
            }
            Code.Helpers.Common.SaveAppSettings(this.mainWindow.ApplicationSettings);
        }

        /// <summary>
        /// Clearing the selection keeps the combo from holding a chosen item, so a click only
        /// toggles that item's check box.
        /// </summary>
        private void CbxColumns_OnSelectionChanged(object sender, EventArgs e)
        {
            this.CbxColumns.SelectedItem = null;
        }

        /// <summary>
        /// The Tag holds the column index, so unticking the box tagged "5" removes 5 from the
        /// page's ColumnsList and hides column 5.
        /// </summary>
        private void CkbColumns_OnChecked(object sender, RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;
            if (checkbox.IsChecked != null && !isResetingSettings)
            {
                var index = int.Parse(checkbox.Tag.ToString());

                if (IsMatrixPanel)
                {
                    if ((bool)checkbox.IsChecked)
                    {
                        // The binding also raises Checked when the drop-down first opens, so an
                        // index is added only when the list lacks it.
                        if (!pageMatrix.ColumnsList.Contains(index))
                            pageMatrix.ColumnsList.Add(index);
                    }
                    else
                    {
                        pageMatrix.ColumnsList.Remove(index);
                    }
                }
                else
                {
                    if ((bool)checkbox.IsChecked)
                    {
                        if (!pageScanner.ColumnsList.Contains(index))
                            pageScanner.ColumnsList.Add(index);
                    }
                    else
                    {
                        pageScanner.ColumnsList.Remove(index);
                    }
                }

                // After the grid change, both pages' column lists are saved, whichever panel
                // raised the event.
                HideShowColumn(((bool)checkbox.IsChecked), index);
                Common.SaveColumns(pageScanner.ColumnsList);
                Common.SaveColumnsMatrix(pageMatrix.ColumnsList);
            }
        }
        
        private void CbxCategories_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.CbxCategories.SelectedItem = null;
        }

        private void CbxColumns_OnDropDownClosed(object sender, EventArgs e)
        {
            this.CbxColumns.Text = "Columns";
        }
        #endregion

        /// <summary>
        /// Reports on the same matrix rows the filters currently let through.
        /// </summary>
        private void BtnReport_OnClick(object sender, RoutedEventArgs e)
        {
            var visibleItems = GetVisibleItems();
            Reports.GenerateMatrixReport(mainWindow, visibleItems);
        }

        /// <summary>
        /// Keeps only matrix rows whose trade signal is not NONE and that pass the signal, side, RR
        /// and QScore filters. When any instrument filter exists, the instrument test replaces the
        /// category test.
        /// </summary>
        private List<DataEntry> GetVisibleItems()
        {
            if (pageMatrix.FilterConditions.InstrumentFilters.Count > 0)
            {
                return pageMatrix.MatrixGrid.DataList.Where(x => x.TradeSignal != TradeSignals.NONE && mainWindow.PageMatrix.MatrixGrid.FilterInstruments(x) && mainWindow.PageMatrix.MatrixGrid.FilterSignal(x) && mainWindow.PageMatrix.MatrixGrid.FilterSide(x) && mainWindow.PageMatrix.MatrixGrid.FilterRR(x) && mainWindow.PageMatrix.MatrixGrid.FilterQScore(x)).ToList();
            }
            else
            {
                return pageMatrix.MatrixGrid.DataList.Where(x => x.TradeSignal != TradeSignals.NONE && mainWindow.PageMatrix.MatrixGrid.FilterCategories(x) && mainWindow.PageMatrix.MatrixGrid.FilterSignal(x) && mainWindow.PageMatrix.MatrixGrid.FilterSide(x) && mainWindow.PageMatrix.MatrixGrid.FilterRR(x) && mainWindow.PageMatrix.MatrixGrid.FilterQScore(x)).ToList();
            }
        }
    }
}
