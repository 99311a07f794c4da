/*
 * A ribbon control that binds the scanner's FilterConditions to range sliders for price and four
 * nav values, to four per-timeframe sort panels, and to timeframe and category checkboxes.
 * Initialize loads the saved conditions and then pushes them into the controls. Each later user
 * change writes back into pageScanner.FilterConditions, refilters the scanner grid, and writes the
 * "scannerfilters" config only while the dashboard is the active navigation item. The
 * isResetingSettings and isClearingSorting flags let code set control values without the change
 * handlers writing those values back. Initialize must run before any handler that uses mainWindow
 * or pageScanner.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Data.Filtering;
using DRANOVAN.Scanner.Elements.Code.Helpers;
using DRANOVAN.Scanner.Elements.Windows;

namespace DRANOVAN.Scanner.Elements.CustomControls
{
    /// <summary>
    /// Interaction logic for RibbonSectionSorting.xaml
    /// </summary>
    public partial class RibbonSectionSorting : UserControl
    {
        /// <summary>
        /// Same list instance as DataProvider.InstrumentCategories and as CategoriesPanel's
        /// ItemsSource, so setting Category.IsChecked here changes what the panel shows after a
        /// refresh.
        /// </summary>
        List<Category> categoriesList;

        /// <summary>
        /// Both references are assigned only in Initialize and stay null until it runs.
        /// </summary>
        ScannerWindow mainWindow;
        PageScanner pageScanner;

        /// <summary>
        /// True while SetSettingsValues sets checkbox states, so the checkbox handlers skip editing
        /// the filter lists; they still rebuild and save ApplicationSettings.
        /// </summary>
        private bool isResetingSettings = false;
        /// <summary>
        /// While true, SortingConditionSelected ignores every call, so sort events raised while
        /// ResetSorting resets the panels leave the new conditions untouched.
        /// </summary>
        private bool isClearingSorting = false;


        /// <summary>
        /// Returns the stored reference, not a copy, so callers share the same Category objects
        /// that the checkboxes edit.
        /// </summary>
        public List<Category> CategoriesList
        {
            get
            {
                return categoriesList;
            }
        }

        public RibbonSectionSorting()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The order matters: the conditions are loaded from config, or the current ones are kept
        /// as the fallback; next the categories are bound; last SetSettingsValues copies the loaded
        /// values into the controls.
        /// </summary>
        internal void Initialize(ScannerWindow mainWindow)
        {
            this.mainWindow = mainWindow;
            this.pageScanner = this.mainWindow.PageScanner;

            pageScanner.FilterConditions = ConfigFileService.TryReadConfig<FilterConditions>("scannerfilters",
                pageScanner.FilterConditions);

            // Instrument filters read from the file are always dropped, so only the category,
            // timeframe, range and sort filters carry over between sessions.
            pageScanner.FilterConditions.InstrumentFilters.Clear();

            this.categoriesList = this.mainWindow.DataProvider.InstrumentCategories;
            CategoriesPanel.ItemsSource = this.categoriesList;

            this.SortingPanel.Initialize(this.mainWindow, false);

            SetSettingsValues();
        }

        /// <summary>
        /// Hides the columns first, then sets each slider's bounds before its values, then sets the
        /// sort panels, the checkboxes and the category flags, and finally refilters the grid once.
        /// </summary>
        internal void SetSettingsValues()
        {
            isResetingSettings = true;

            ClearSettingsValues();

            // The price slider spans 0 to 10000 and each nav slider below spans -100 to 100.
            SliderPrice.Minimum = 0;
            SliderPrice.Maximum = 10000;

            SliderPrice.HigherValue = pageScanner.FilterConditions.MaxPrice;
            SliderPrice.LowerValue = pageScanner.FilterConditions.MinPrice;

            SliderNav60.Minimum = -100;
            SliderNav60.Maximum = 100;

            SliderNav60.HigherValue = pageScanner.FilterConditions.MaxNav60;
            SliderNav60.LowerValue = pageScanner.FilterConditions.MinNav60;

            SliderNav240.Minimum = -100;
            SliderNav240.Maximum = 100;

            SliderNav240.HigherValue = pageScanner.FilterConditions.MaxNav240;
            SliderNav240.LowerValue = pageScanner.FilterConditions.MinNav240;

            SliderNavD.Minimum = -100;
            SliderNavD.Maximum = 100;

            SliderNavD.HigherValue = pageScanner.FilterConditions.MaxNavD;
            SliderNavD.LowerValue = pageScanner.FilterConditions.MinNavD;

            SliderNavW.Minimum = -100;
            SliderNavW.Maximum = 100;

            SliderNavW.HigherValue = pageScanner.FilterConditions.MaxNavW;
            SliderNavW.LowerValue = pageScanner.FilterConditions.MinNavW;

            //ActiveSorting
            if (pageScanner.FilterConditions.SortingConditions.SortByWeekly == null)
            {
                SortWeekly.ResetSorting();
            }
            else
            {
                SortWeekly.SetSort(pageScanner.FilterConditions.SortingConditions.SortByWeekly);
            }

            if (pageScanner.FilterConditions.SortingConditions.SortByDaily == null)
            {
                SortDaily.ResetSorting();
            }
            else
            {
                SortDaily.SetSort(pageScanner.FilterConditions.SortingConditions.SortByDaily);
            }

            if (pageScanner.FilterConditions.SortingConditions.SortBy240 == null)
            {
                Sort240.ResetSorting();
            }
            else
            {
                Sort240.SetSort(pageScanner.FilterConditions.SortingConditions.SortBy240);
            }

            if (pageScanner.FilterConditions.SortingConditions.SortBy60 == null)
            {
                Sort60.ResetSorting();
            }
            else
            {
                Sort60.SetSort(pageScanner.FilterConditions.SortingConditions.SortBy60);
            }

            //Timeframes and categories show the conditions' lists
            foreach (CheckBox checkbox in TimeframesPanel.Children)
            {
                // Every child of TimeframesPanel must be a CheckBox whose Tag converts to a
                // timeframe; any other child makes the foreach cast throw. A box is checked only
                // if its timeframe is in TimeframeFilters.
                checkbox.IsChecked = pageScanner.FilterConditions.TimeframeFilters.Contains(Common.ConvertStringToTimeframe(checkbox.Tag.ToString()));
            }
            foreach (Category category in categoriesList)
            {
                category.IsChecked = pageScanner.FilterConditions.CategoryFilters.Contains(category.Name);
            }
            // Refresh makes the panel read the items' new IsChecked values again.
            CategoriesPanel.Items.Refresh();

            pageScanner.ScannerGrid.FilterGrid();

            isResetingSettings = false;
        }

        /// <summary>
        /// Hides the four timeframe columns and every column listed by GetScannerColumnsList. Each
        /// item's Tag must be an integer column index, or int.Parse throws.
        /// </summary>
        internal void ClearSettingsValues()
        {
            HideShowColumn(false, Constants.Columns.IndexWeekly);
            HideShowColumn(false, Constants.Columns.IndexDaily);
            HideShowColumn(false, Constants.Columns.Index240);
            HideShowColumn(false, Constants.Columns.Index60);

            List<CheckComboBoxItem> columns = Common.GetScannerColumnsList();

            foreach (CheckComboBoxItem item in columns)
            {
                int index = int.Parse(item.Tag);
                HideShowColumn(false, index);
            }
        }

        /// <summary>
        /// columnIndex must lie within DataGrid.Columns, or the indexer throws.
        /// </summary>
        private void HideShowColumn(bool show, int columnIndex)
        {
            if (show)
            {
                pageScanner.ScannerGrid.DataGrid.Columns[columnIndex].Visibility = Visibility.Visible;
            }
            else
            {
                pageScanner.ScannerGrid.DataGrid.Columns[columnIndex].Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Rebuilds the list without duplicates and then adds the category. For example,
        /// ["A","A","B"] plus "C" gives ["A","B","C"], while adding "A" gives ["A","B","A"] until
        /// the next call collapses it again. The property is assigned a new list, so any reference
        /// held to the old list no longer sees later edits.
        /// </summary>
        private void AddFilterCategory(string category)
        {
            pageScanner.FilterConditions.CategoryFilters = new List<string>(pageScanner.FilterConditions.CategoryFilters.Distinct().ToList());
            pageScanner.FilterConditions.CategoryFilters.Add(category);
        }

        /// <summary>
        /// Removing deletes only the first match; because the list was just made distinct, that is
        /// the only copy.
        /// </summary>
        private void RemoveFilterCategory(string category)
        {
            pageScanner.FilterConditions.CategoryFilters = new List<string>(pageScanner.FilterConditions.CategoryFilters.Distinct().ToList());
            pageScanner.FilterConditions.CategoryFilters.Remove(category);
        }

        /// <summary>
        /// Stores the panel's ActiveSort under the matching timeframe property. For a timeframe
        /// outside the four cases, nothing is stored, but the conditions are still saved on the
        /// dashboard and the grid is still refiltered.
        /// </summary>
        private void SortingConditionSelected(SortPanel sortPanel, Timeframes timeframe)
        {
            if (!isClearingSorting && sortPanel != null)
            {
                SortByValue sort = sortPanel.ActiveSort;

                switch (timeframe)
                {
                    case Timeframes.Weekly:
                        pageScanner.FilterConditions.SortingConditions.SortByWeekly = sort;
                        break;
                    case Timeframes.Daily:
                        pageScanner.FilterConditions.SortingConditions.SortByDaily = sort;
                        break;
                    case Timeframes.Minutes240:
                        pageScanner.FilterConditions.SortingConditions.SortBy240 = sort;
                        break;
                    case Timeframes.Minutes60:
                        pageScanner.FilterConditions.SortingConditions.SortBy60 = sort;
                        break;
                    default:
                        break;
                }

                // Off the dashboard, the change stays in memory and is not written to the config
                // file.
                if (mainWindow.NavigationHandler.activeNavItem == Navigation.Dashboard)
                {
                    ConfigFileService.OverwriteConfig<FilterConditions>("scannerfilters",
                        pageScanner.FilterConditions);
                }

                pageScanner.ScannerGrid.FilterGrid();
            }
        }

        private void BtnClearSorting_OnClick(object sender, RoutedEventArgs e)
        {
            ResetSorting();
        }

        internal void ResetSorting()
        {
            isClearingSorting = true;
            // Unlike ResetSettings, this builds conditions from the constructor flag alone, not
            // from application settings. Range values therefore come from that constructor's
            // defaults; the instrument, category and timeframe filters are kept.
            var filterConditions = pageScanner.FilterConditions;
            pageScanner.FilterConditions = new FilterConditions(true)
            {
                InstrumentFilters = filterConditions.InstrumentFilters,
                CategoryFilters = filterConditions.CategoryFilters,
                TimeframeFilters = filterConditions.TimeframeFilters
            };

            //Reset Sorting
            pageScanner.FilterConditions.SortingConditions.SortByWeekly = null;
            pageScanner.FilterConditions.SortingConditions.SortByDaily = null;
            pageScanner.FilterConditions.SortingConditions.SortBy240 = null;
            pageScanner.FilterConditions.SortingConditions.SortBy60 = null;
            // This clears the Timeframes list of the new FilterConditions object; the sort values
            // were nulled just above.
            pageScanner.FilterConditions.SortingConditions.Timeframes.Clear();

            SortWeekly.ResetSorting();
            SortDaily.ResetSorting();
            Sort240.ResetSorting();
            Sort60.ResetSorting();

            // Clearing OrderColumn before ResetGrid drops any column ordering as well as the
            // per-timeframe sorts.
            pageScanner.FilterConditions.OrderColumn = OrderableColumns.NULL;
            pageScanner.ScannerGrid.ResetGrid();

            //Reset Controls
            SliderPrice.HigherValue = pageScanner.FilterConditions.MaxPrice;
            // Only the slider values are reset here. The bounds set in SetSettingsValues stay
            // unchanged, and the values come from the defaults of FilterConditions(true).
            SliderPrice.LowerValue = pageScanner.FilterConditions.MinPrice;

            SliderNav60.HigherValue = pageScanner.FilterConditions.MaxNav60;
            SliderNav60.LowerValue = pageScanner.FilterConditions.MinNav60;

            SliderNav240.HigherValue = pageScanner.FilterConditions.MaxNav240;
            SliderNav240.LowerValue = pageScanner.FilterConditions.MinNav240;

            SliderNavD.HigherValue = pageScanner.FilterConditions.MaxNavD;
            SliderNavD.LowerValue = pageScanner.FilterConditions.MinNavD;

            SliderNavW.HigherValue = pageScanner.FilterConditions.MaxNavW;
            SliderNavW.LowerValue = pageScanner.FilterConditions.MinNavW;


            if (mainWindow.NavigationHandler.activeNavItem == Navigation.Dashboard)
            {
                ConfigFileService.OverwriteConfig<FilterConditions>("scannerfilters",
                    pageScanner.FilterConditions);
            }

            // The flag is cleared only after the reset conditions are saved, so no sort event in
            // between can overwrite them.
            isClearingSorting = false;
        }

        /// <summary>
        /// Unlike ResetSorting, this takes every filter list from ApplicationSettings.
        /// SetSettingsValues already refilters the grid; ResetGrid then runs after it.
        /// </summary>
        internal void ResetSettings()
        {
            pageScanner.FilterConditions = new FilterConditions(mainWindow.ApplicationSettings, false);

            SetSettingsValues();

            pageScanner.ScannerGrid.ResetGrid();
        }

        /// <summary>
        /// Handles both checking and unchecking, using the box's state. The Tag holds the category
        /// name that is added to or removed from CategoryFilters.
        /// </summary>
        private void CkbCategory_OnChecked(object sender, RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;

            if (checkbox.IsChecked.HasValue && !isResetingSettings)
            {
                if (checkbox.IsChecked.Value)
                {
                    AddFilterCategory(checkbox.Tag.ToString());
                }
                else
                {
                    RemoveFilterCategory(checkbox.Tag.ToString());
                }
                if (mainWindow.NavigationHandler.activeNavItem == Navigation.Dashboard)
                {
                    ConfigFileService.OverwriteConfig<FilterConditions>("scannerfilters",
                    pageScanner.FilterConditions);

                }
                pageScanner.ScannerGrid.FilterGrid();
            }

            //Update Settings
            mainWindow.ApplicationSettings.CategoryFilters.Clear();
            foreach (var category in pageScanner.FilterConditions.CategoryFilters)
            {
                mainWindow.ApplicationSettings.CategoryFilters.Add(category);
            }


            // The matrix list is copied from PageMatrix's own conditions, so one save stores the
            // category filters of both pages.
            mainWindow.ApplicationSettings.MatrixCategoryFilters.Clear();
            foreach (var category in mainWindow.PageMatrix.FilterConditions.CategoryFilters)
            {
               mainWindow.ApplicationSettings.MatrixCategoryFilters.Add(category);
            }
            
            Common.SaveAppSettings(mainWindow.ApplicationSettings);

        }

        /// <summary>
        /// Adds or removes the box's timeframe and shows or hides that timeframe's grid column to
        /// match. A timeframe outside the four cases leaves columnIndex at 0, so column 0 is the
        /// one toggled.
        /// </summary>
        private void CkbTimeframe_OnChecked(object sender, RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;
            if (checkbox.IsChecked.HasValue && !isResetingSettings)
            {
                Timeframes timeframe = Common.ConvertStringToTimeframe(checkbox.Tag.ToString());

                if (checkbox.IsChecked.Value)
                {
                    pageScanner.FilterConditions.TimeframeFilters.Add(timeframe);
                }
                else
                {
                    pageScanner.FilterConditions.TimeframeFilters.Remove(timeframe);
                }

                int columnIndex = 0;
                switch (timeframe)
                {
                    case Timeframes.Weekly:
                        columnIndex = Constants.Columns.IndexWeekly;
                        break;
                    case Timeframes.Daily:
                        columnIndex = Constants.Columns.IndexDaily;
                        break;
                    case Timeframes.Minutes240:
                        columnIndex = Constants.Columns.Index240;
                        break;
                    case Timeframes.Minutes60:
                        columnIndex = Constants.Columns.Index60;
                        break;
                    default:
                        break;
                }

                HideShowColumn(checkbox.IsChecked.Value, columnIndex);
            }

            //Update Settings
            mainWindow.ApplicationSettings.TimeframeFilters.Clear();
            // The saved timeframe list is replaced in full on every event, including those raised
            // during a settings reset, and then saved.
            foreach (var timeframe in pageScanner.FilterConditions.TimeframeFilters)
            {
                mainWindow.ApplicationSettings.TimeframeFilters.Add(timeframe);
            }
            Common.SaveAppSettings(mainWindow.ApplicationSettings);
        }

        #region Sorting
        /// <summary>
        /// Each of the four handlers passes its sender as a SortPanel. A sender of another type
        /// becomes null, and SortingConditionSelected ignores it.
        /// </summary>
        private void SortWeekly_OnActiveSortChanged(object sender, System.EventArgs e)
        {
            SortPanel sortPanel = sender as SortPanel;
            SortingConditionSelected(sortPanel, Timeframes.Weekly);
        }
        private void SortDaily_OnActiveSortChanged(object sender, System.EventArgs e)
        {
            SortPanel sortPanel = sender as SortPanel;
            SortingConditionSelected(sortPanel, Timeframes.Daily);
        }
        private void Sort240_OnActiveSortChanged(object sender, System.EventArgs e)
        {
            SortPanel sortPanel = sender as SortPanel;
            SortingConditionSelected(sortPanel, Timeframes.Minutes240);
        }
        private void Sort60_OnActiveSortChanged(object sender, System.EventArgs e)
        {
            SortPanel sortPanel = sender as SortPanel;
            SortingConditionSelected(sortPanel, Timeframes.Minutes60);
        }
        #endregion

        /// <summary>
        /// Shared by the four nav sliders. All four ranges are copied at once, whichever slider was
        /// dragged. The null check skips drags made before Initialize has set pageScanner.
        /// </summary>
        private void SliderNav_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            if (pageScanner != null && pageScanner.FilterConditions != null)
            {
                pageScanner.FilterConditions.MinNav60 = SliderNav60.LowerValue;
                pageScanner.FilterConditions.MaxNav60 = SliderNav60.HigherValue;

                pageScanner.FilterConditions.MinNav240 = SliderNav240.LowerValue;
                pageScanner.FilterConditions.MaxNav240 = SliderNav240.HigherValue;

                pageScanner.FilterConditions.MinNavD = SliderNavD.LowerValue;
                pageScanner.FilterConditions.MaxNavD = SliderNavD.HigherValue;

                pageScanner.FilterConditions.MinNavW = SliderNavW.LowerValue;
                pageScanner.FilterConditions.MaxNavW = SliderNavW.HigherValue;

                if (mainWindow.NavigationHandler.activeNavItem == Navigation.Dashboard)
                {
                    ConfigFileService.OverwriteConfig<FilterConditions>("scannerfilters",
                    pageScanner.FilterConditions);
                }

                pageScanner.ScannerGrid.FilterGrid();
            }
        }

        /// <summary>
        /// Copies the price range from the slider into the conditions, saves it while on the
        /// dashboard, and refilters the grid.
        /// </summary>
        private void SliderPrice_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            pageScanner.FilterConditions.MinPrice = SliderPrice.LowerValue;
            pageScanner.FilterConditions.MaxPrice = SliderPrice.HigherValue;

            if (mainWindow.NavigationHandler.activeNavItem == Navigation.Dashboard)
            {
                ConfigFileService.OverwriteConfig<FilterConditions>("scannerfilters",
                pageScanner.FilterConditions);
            }

            pageScanner.ScannerGrid.FilterGrid();
        }
    }
}
