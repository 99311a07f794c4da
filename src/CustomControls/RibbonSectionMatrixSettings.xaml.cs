/*
 * Binds the matrix page's filter conditions to a set of range sliders and to the signal and side
 * button panels, and applies them to the matrix grid. Initialize reads the saved conditions from
 * the "matrixfilters" config, sets each slider's range and values and restores both panels, then
 * SetSettingsValues sets column visibility, copies the panel lists into the conditions and filters
 * the grid. Each slider drag or panel change writes into the page's shared FilterConditions,
 * overwrites the config only while the Matrix navigation item is active, and filters again.
 * ResetSettings and ResetSorting build new conditions and push their values back into the
 * controls. Initialize must run before any handler that uses the page or window without a null
 * check.
 */
#region

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Data.Filtering;
using DRANOVAN.Scanner.Elements.Code.Helpers;
using DRANOVAN.Scanner.Elements.Windows;

#endregion

namespace DRANOVAN.Scanner.Elements.CustomControls
{
    public partial class RibbonSectionMatrixSettings
    {
        /// <summary>
        /// Set only by Initialize; until then this and pageMatrix are null, and any handler without
        /// a null check would throw on them.
        /// </summary>
        private ScannerWindow mainWindow;
        private PageMatrix pageMatrix;


        /// <summary>
        /// Raised to true for the whole of SetSettingsValues, so it is true while the grid is
        /// filtered there.
        /// </summary>
        private bool isResetingSettings;
        /// <summary>
        /// Raised to true for the whole of ResetSorting, including the grid reset in the middle of
        /// it.
        /// </summary>
        private bool isClearingSorting;

        /// <summary>
        /// Only builds the XAML tree; the page and window are not set here, so handlers that fire
        /// while the control loads see null fields.
        /// </summary>
        public RibbonSectionMatrixSettings()
            => InitializeComponent();

        internal void Initialize(ScannerWindow mainWindow)
        {
            this.mainWindow = mainWindow;
            pageMatrix = this.mainWindow.PageMatrix;

            #region Filtering

            // The config is read first because every slider and panel below takes its starting
            // values from these conditions. The page's current conditions are passed in next to
            // the config name.
            pageMatrix.FilterConditions =
                ConfigFileService.TryReadConfig<FilterConditions>(
                    "matrixfilters",
                    pageMatrix.FilterConditions);


            #region NAV Sliders
            
            // NAV 60
            SliderNav60.Minimum = -100;
            SliderNav60.Maximum = 100;
            // Each NAV slider spans -100 to 100 and starts at the saved min and max for its
            // timeframe.
            SliderNav60.LowerValue = pageMatrix.FilterConditions.MinNav60;
            SliderNav60.HigherValue = pageMatrix.FilterConditions.MaxNav60;

            // NAV 240
            SliderNav240.Minimum = -100;
            SliderNav240.Maximum = 100;
            SliderNav240.LowerValue = pageMatrix.FilterConditions.MinNav240;
            SliderNav240.HigherValue = pageMatrix.FilterConditions.MaxNav240;

            // NAV D
            SliderNavD.Minimum = -100;
            SliderNavD.Maximum = 100;
            SliderNavD.LowerValue = pageMatrix.FilterConditions.MinNavD;
            SliderNavD.HigherValue = pageMatrix.FilterConditions.MaxNavD;

            // NAV W
            SliderNavW.Minimum = -100;
            SliderNavW.Maximum = 100;
            SliderNavW.LowerValue = pageMatrix.FilterConditions.MinNavW;
            SliderNavW.HigherValue = pageMatrix.FilterConditions.MaxNavW;

            #endregion NAV Sliders

            // The sorting panel is initialized with the window and true before either button panel
            // is restored.
            SortingPanel.Initialize(this.mainWindow, true);

            // Matrix Signals
            if (pageMatrix.FilterConditions.SortingConditions.MatrixSignals.Any())
            {
                // Saved signals are handed to the panel and its buttons are activated to match; an
                // empty saved list runs the panel's own Initialize instead.
                PanelSignalSettings.SignalsList = pageMatrix.FilterConditions.SortingConditions.MatrixSignals;
                PanelSignalSettings.ActivateButtons();
            }
            else
            {
                PanelSignalSettings.Initialize();
            }

            // Matrix Sides
            if (pageMatrix.FilterConditions.SortingConditions.MatrixSides.Any())
            {
                // Same pattern as signals: saved sides restore the panel, an empty list falls back
                // to the panel's Initialize.
                PanelSideSettings.SidesList = pageMatrix.FilterConditions.SortingConditions.MatrixSides;
                PanelSideSettings.ActivateButtons();
            }
            else
            {
                PanelSideSettings.Initialize();
            }

            // Slider RR
            SliderRR.Minimum = 1;
            SliderRR.Maximum = 10;
            // RR spans 1 to 10, Quant Score -100 to 100 and Price 0 to 10000. These three set the
            // higher value before the lower one.
            SliderRR.HigherValue = pageMatrix.FilterConditions.HigherRR;
            SliderRR.LowerValue = pageMatrix.FilterConditions.LowerRR;

            // Slider Quant Score
            SliderQScore.Minimum = -100;
            SliderQScore.Maximum = 100;
            SliderQScore.HigherValue = pageMatrix.FilterConditions.HigherQScore;
            SliderQScore.LowerValue = pageMatrix.FilterConditions.LowerQScore;

            // Slider Price
            SliderPrice.Minimum = 0;
            SliderPrice.Maximum = 10000;
            SliderPrice.HigherValue = pageMatrix.FilterConditions.MaxPrice;
            SliderPrice.LowerValue = pageMatrix.FilterConditions.MinPrice;

            // Runs last so the panel lists restored above are written back into the conditions
            // before the grid is filtered.
            SetSettingsValues();

            #endregion Filtering
        }

        internal void Update()
        {
        }

        /// <summary>
        /// Columns are set first, then the current panel choices go into the filter conditions
        /// and the grid is filtered again. The flag is raised for the whole pass and lowered at the
        /// end.
        /// </summary>
        internal void SetSettingsValues()
        {
            isResetingSettings = true;

            #region Set Columns

            // Sets column visibility rather than clearing values: each matrix column is shown or
            // hidden from the page's column list.
            ClearSettingsValues();

            #endregion Set Columns

            #region Filtering

            #region Checkboxes


            #region Signals

            // The panel's current list goes into the conditions so FilterGrid below filters by
            // what the panel shows.
            pageMatrix.FilterConditions.SortingConditions.MatrixSignals = PanelSignalSettings.SignalsList;

            #endregion Signals

            #region Sides

            pageMatrix.FilterConditions.SortingConditions.MatrixSides = PanelSideSettings.SidesList;

            #endregion Sides            

            #endregion Checkboxes


            // Filters after both lists are written; filtering earlier would use the previous
            // signals or sides.
            pageMatrix.MatrixGrid.FilterGrid();

            #endregion Filtering


            isResetingSettings = false;
        }

        /// <summary>
        /// Shows the matrix columns chosen in the page's column list and hides the others. Each
        /// tag must parse as an integer that is a valid column index, or this throws.
        /// </summary>
        internal void ClearSettingsValues()
        {
            foreach (var checkComboBoxItem in Common.GetMatrixColumnsList())
            {
                // Example: tag "3" with the page's column list holding 3 makes column 3 visible;
                // without 3 it is hidden.
                var i = int.Parse(checkComboBoxItem.Tag);
                HideShowColumn(pageMatrix.ColumnsList.Contains(i), i);
            }
        }

        private void HideShowColumn(bool show, int columnIndex)
        {
            if (show)
            {
                pageMatrix.MatrixGrid.DataGrid.Columns[columnIndex].Visibility = Visibility.Visible;
            }
            else
            {
                // Hidden is used for columns left out of the list.
                pageMatrix.MatrixGrid.DataGrid.Columns[columnIndex].Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// The list is rebuilt with duplicates removed, then the category is appended. Because the
        /// add comes after the dedup, adding one already present gives a second copy: ["A","A","B"]
        /// plus "B" becomes ["A","B","B"]. The old list object is left unchanged.
        /// </summary>
        private void AddFilterCategory(string category)
        {
            pageMatrix.FilterConditions.CategoryFilters =
                new System.Collections.Generic.List<string>(pageMatrix.FilterConditions.CategoryFilters.Distinct()
                    .ToList());
            pageMatrix.FilterConditions.CategoryFilters.Add(category);
        }

        /// <summary>
        /// After the dedup a category appears at most once, so the single Remove takes it out
        /// completely: ["A","B","A"] minus "A" becomes ["B"]. A category not in the list leaves it
        /// as it is.
        /// </summary>
        private void RemoveFilterCategory(string category)
        {
            pageMatrix.FilterConditions.CategoryFilters =
                new System.Collections.Generic.List<string>(pageMatrix.FilterConditions.CategoryFilters.Distinct()
                    .ToList());
            pageMatrix.FilterConditions.CategoryFilters.Remove(category);
        }

        internal void ResetSettings()
        {
            // Builds fresh conditions from the application settings, puts the panels back to their
            // defaults and the sliders to the new ranges, then pushes them to the grid before the
            // grid is reset.
            pageMatrix.FilterConditions = new FilterConditions(mainWindow.ApplicationSettings, true);

            // The panel lists are emptied before each panel's Initialize runs, so
            // SetSettingsValues below writes empty signal and side lists into the new conditions.
            PanelSignalSettings.SignalsList.Clear();
            PanelSignalSettings.Initialize();
            PanelSideSettings.SidesList.Clear();
            PanelSideSettings.Initialize();

            // Only values change here; the slider ranges stay as Initialize set them.
            SliderRR.HigherValue = pageMatrix.FilterConditions.HigherRR;
            SliderRR.LowerValue = pageMatrix.FilterConditions.LowerRR;
            SliderQScore.HigherValue = pageMatrix.FilterConditions.HigherQScore;
            SliderQScore.LowerValue = pageMatrix.FilterConditions.LowerQScore;
            SliderPrice.HigherValue = pageMatrix.FilterConditions.MaxPrice;
            SliderPrice.LowerValue = pageMatrix.FilterConditions.MinPrice;
            SliderNav60.HigherValue = pageMatrix.FilterConditions.MaxNav60;
            SliderNav60.LowerValue = pageMatrix.FilterConditions.MinNav60;
            SliderNav240.HigherValue = pageMatrix.FilterConditions.MaxNav240;
            SliderNav240.LowerValue = pageMatrix.FilterConditions.MinNav240;
            SliderNavD.HigherValue = pageMatrix.FilterConditions.MaxNavD;
            SliderNavD.LowerValue = pageMatrix.FilterConditions.MinNavD;
            SliderNavW.HigherValue = pageMatrix.FilterConditions.MaxNavW;
            SliderNavW.LowerValue = pageMatrix.FilterConditions.MinNavW;

            // Writes the panel lists into the new conditions, then filters the grid. Unlike the
            // drag handlers, this path never overwrites the saved config.
            SetSettingsValues();

            // The grid reset comes after the filter pass from SetSettingsValues.
            pageMatrix.MatrixGrid.ResetGrid();
        }

        /// <summary>
        /// The null check covers the value set while the control loads, before Initialize has set
        /// the page.
        /// </summary>
        private void NumBeta_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (pageMatrix == null)
                return;

            // The cast truncates toward zero: 3.7 becomes 3 and -2.5 becomes -2. The page stores
            // the whole number and the data provider is told the same value.
            pageMatrix.BetaVal = (int)e.NewValue;
            mainWindow.DataProvider.ChangeActiveBeta(pageMatrix.BetaVal);
        }

        private void PanelSignalSettings_OnActiveSortChanged(object sender, EventArgs e)
        {
            pageMatrix.FilterConditions.SortingConditions.MatrixSignals = PanelSignalSettings.SignalsList;
            // The config is saved only while Matrix is the active navigation item. Otherwise the
            // change stays in memory, but the grid is still filtered.
            if (mainWindow.NavigationHandler.activeNavItem == Navigation.Matrix)
            {
                ConfigFileService.OverwriteConfig("matrixfilters", pageMatrix.FilterConditions);
            }

            pageMatrix.MatrixGrid.FilterGrid();
        }

        private void PanelSideSettings_OnActiveSortChanged(object sender, EventArgs e)
        {
            #region Signal Buttons

            // Signal buttons follow the chosen sides. No sides hides all six buttons, long sides
            // alone show the long set, short sides alone the short set, and both kinds show all
            // six.
            if (PanelSideSettings.SidesList.Count == 0)
            {
                PanelSignalSettings.BtnBreakouts.Visibility = Visibility.Collapsed;
                PanelSignalSettings.BtnBreakdowns.Visibility = Visibility.Collapsed;
                PanelSignalSettings.BtnUptrendReversals.Visibility = Visibility.Collapsed;
                PanelSignalSettings.BtnUptrendSupport.Visibility = Visibility.Collapsed;
                PanelSignalSettings.BtnDowntrendResistance.Visibility = Visibility.Collapsed;
                PanelSignalSettings.BtnDowntrendReversals.Visibility = Visibility.Collapsed;
            }

            if (PanelSideSettings.SidesList.Count > 0)
            {
                if (PanelSideSettings.SidesList.Contains(TradeSides.DLong) ||
                    PanelSideSettings.SidesList.Contains(TradeSides.WLong))
                {
                    // A long side shows breakouts, uptrend support and downtrend reversals and
                    // collapses the other three.
                    PanelSignalSettings.BtnBreakouts.Visibility = Visibility.Visible;
                    PanelSignalSettings.BtnBreakdowns.Visibility = Visibility.Collapsed;
                    PanelSignalSettings.BtnUptrendReversals.Visibility = Visibility.Collapsed;
                    PanelSignalSettings.BtnUptrendSupport.Visibility = Visibility.Visible;
                    PanelSignalSettings.BtnDowntrendResistance.Visibility = Visibility.Collapsed;
                    PanelSignalSettings.BtnDowntrendReversals.Visibility = Visibility.Visible;
                }

                // A short side shows breakdowns, uptrend reversals and downtrend resistance.
                if (PanelSideSettings.SidesList.Contains(TradeSides.DShort) ||
                    PanelSideSettings.SidesList.Contains(TradeSides.WShort))
                {
                    PanelSignalSettings.BtnBreakouts.Visibility = Visibility.Collapsed;
                    PanelSignalSettings.BtnBreakdowns.Visibility = Visibility.Visible;
                    PanelSignalSettings.BtnUptrendReversals.Visibility = Visibility.Visible;
                    PanelSignalSettings.BtnUptrendSupport.Visibility = Visibility.Collapsed;
                    PanelSignalSettings.BtnDowntrendResistance.Visibility = Visibility.Visible;
                    PanelSignalSettings.BtnDowntrendReversals.Visibility = Visibility.Collapsed;
                }
            }

            // Example: sides {DLong, DShort}. The empty check is skipped, the long block shows its
            // three buttons, the short block swaps them for its own three, and this block finally
            // shows all six. A non-empty list that holds none of the four sides named here leaves
            // the buttons as they were.
            if (PanelSideSettings.SidesList.Any(x => x == TradeSides.DLong || x == TradeSides.WLong) &&
                PanelSideSettings.SidesList.Any(x => x == TradeSides.DShort || x == TradeSides.WShort))
            {
                PanelSignalSettings.BtnBreakouts.Visibility = Visibility.Visible;
                PanelSignalSettings.BtnBreakdowns.Visibility = Visibility.Visible;
                PanelSignalSettings.BtnUptrendReversals.Visibility = Visibility.Visible;
                PanelSignalSettings.BtnUptrendSupport.Visibility = Visibility.Visible;
                PanelSignalSettings.BtnDowntrendResistance.Visibility = Visibility.Visible;
                PanelSignalSettings.BtnDowntrendReversals.Visibility = Visibility.Visible;
            }

            #endregion Signal Buttons

            // Sides are written after the buttons are updated, then saved only on the Matrix view,
            // then the grid is filtered.
            pageMatrix.FilterConditions.SortingConditions.MatrixSides = PanelSideSettings.SidesList;
            if (mainWindow.NavigationHandler.activeNavItem == Navigation.Matrix)
            {
                ConfigFileService.OverwriteConfig("matrixfilters", pageMatrix.FilterConditions);
            }

            pageMatrix.MatrixGrid.FilterGrid();
        }

        /// <summary>
        /// Runs once when a drag ends, not on every move, so the grid is filtered and the config
        /// written once per drag.
        /// </summary>
        private void SliderRR_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            pageMatrix.FilterConditions.LowerRR = SliderRR.LowerValue;
            pageMatrix.FilterConditions.HigherRR = SliderRR.HigherValue;

            if (mainWindow.NavigationHandler.activeNavItem == Navigation.Matrix)
            {
                ConfigFileService.OverwriteConfig("matrixfilters", pageMatrix.FilterConditions);
            }

            pageMatrix.MatrixGrid.FilterGrid();
        }

        private void SliderQScore_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            pageMatrix.FilterConditions.LowerQScore = SliderQScore.LowerValue;
            pageMatrix.FilterConditions.HigherQScore = SliderQScore.HigherValue;

            if (mainWindow.NavigationHandler.activeNavItem == Navigation.Matrix)
            {
                ConfigFileService.OverwriteConfig("matrixfilters", pageMatrix.FilterConditions);
            }

            pageMatrix.MatrixGrid.FilterGrid();
        }

        private void SliderPrice_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            pageMatrix.FilterConditions.MinPrice = SliderPrice.LowerValue;
            pageMatrix.FilterConditions.MaxPrice = SliderPrice.HigherValue;

            if (mainWindow.NavigationHandler.activeNavItem == Navigation.Matrix)
            {
                ConfigFileService.OverwriteConfig("matrixfilters", pageMatrix.FilterConditions);
            }

            pageMatrix.MatrixGrid.FilterGrid();
        }

        private void SliderNav_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // One handler serves all four NAV sliders and copies all four ranges whichever was
            // dragged. The null check covers drags before Initialize has set the page.
            if (pageMatrix != null && pageMatrix.FilterConditions != null)
            {
                // NAV 60
                pageMatrix.FilterConditions.MinNav60 = SliderNav60.LowerValue;
                pageMatrix.FilterConditions.MaxNav60 = SliderNav60.HigherValue;

                // NAV 240
                pageMatrix.FilterConditions.MinNav240 = SliderNav240.LowerValue;
                pageMatrix.FilterConditions.MaxNav240 = SliderNav240.HigherValue;

                // NAV D
                pageMatrix.FilterConditions.MinNavD = SliderNavD.LowerValue;
                pageMatrix.FilterConditions.MaxNavD = SliderNavD.HigherValue;

                // NAV W
                pageMatrix.FilterConditions.MinNavW = SliderNavW.LowerValue;
                pageMatrix.FilterConditions.MaxNavW = SliderNavW.HigherValue;

                if (mainWindow.NavigationHandler.activeNavItem == Navigation.Matrix)
                {
                    ConfigFileService.OverwriteConfig("matrixfilters", pageMatrix.FilterConditions);
                }

                pageMatrix.MatrixGrid.FilterGrid();
            }
        }

        private void BtnClearSorting_OnClick(object sender, RoutedEventArgs e)
            => ResetSorting();

        internal void ResetSorting()
        {
            isClearingSorting = true;

            // Unlike ResetSettings, the new conditions are not built from the application
            // settings.
            pageMatrix.FilterConditions = new FilterConditions(true);

            pageMatrix.FilterConditions.SortingConditions.SortByWeekly = null;
            pageMatrix.FilterConditions.SortingConditions.SortByDaily = null;
            pageMatrix.FilterConditions.SortingConditions.SortBy240 = null;
            pageMatrix.FilterConditions.SortingConditions.SortBy60 = null;

            // The lists were just emptied, so the panel checks below take their else branches.
            pageMatrix.FilterConditions.SortingConditions.Timeframes.Clear();
            pageMatrix.FilterConditions.SortingConditions.MatrixSignals.Clear();
            pageMatrix.FilterConditions.SortingConditions.MatrixSides.Clear();

            SortingPanel.Initialize(mainWindow, true);

            if (pageMatrix.FilterConditions.SortingConditions.MatrixSignals.Any())
            {
                PanelSignalSettings.SignalsList = pageMatrix.FilterConditions.SortingConditions.MatrixSignals;
                PanelSignalSettings.ActivateButtons();
            }
            else
            {
                // The panel list is cleared and the buttons are activated against the empty list
                // before the panel's Initialize runs.
                PanelSignalSettings.SignalsList.Clear();
                PanelSignalSettings.ActivateButtons();
                PanelSignalSettings.Initialize();
            }

            // Matrix Sides
            if (pageMatrix.FilterConditions.SortingConditions.MatrixSides.Any())
            {
                PanelSideSettings.SidesList = pageMatrix.FilterConditions.SortingConditions.MatrixSides;
                PanelSideSettings.ActivateButtons();
            }
            else
            {
                PanelSideSettings.SidesList.Clear();
                PanelSideSettings.ActivateButtons();
                PanelSideSettings.Initialize();
            }

            SliderRR.HigherValue = pageMatrix.FilterConditions.HigherRR;
            SliderRR.LowerValue = pageMatrix.FilterConditions.LowerRR;

            SliderQScore.HigherValue = pageMatrix.FilterConditions.HigherQScore;
            SliderQScore.LowerValue = pageMatrix.FilterConditions.LowerQScore;

            // The price range is set to 0 to 10000, as in Initialize, before the default prices
            // are applied.
            SliderPrice.Minimum = 0;
            SliderPrice.Maximum = 10000;
            SliderPrice.HigherValue = pageMatrix.FilterConditions.MaxPrice;
            SliderPrice.LowerValue = pageMatrix.FilterConditions.MinPrice;

            // The order column is cleared before the grid is reset. This path resets the grid but
            // does not call FilterGrid.
            pageMatrix.FilterConditions.OrderColumn = OrderableColumns.NULL;
            pageMatrix.MatrixGrid.ResetGrid();

            // The price values are applied a second time, after the grid reset, from the same
            // conditions.
            SliderPrice.HigherValue = pageMatrix.FilterConditions.MaxPrice;
            SliderPrice.LowerValue = pageMatrix.FilterConditions.MinPrice;

            SliderNav60.HigherValue = pageMatrix.FilterConditions.MaxNav60;
            SliderNav60.LowerValue = pageMatrix.FilterConditions.MinNav60;

            SliderNav240.HigherValue = pageMatrix.FilterConditions.MaxNav240;
            SliderNav240.LowerValue = pageMatrix.FilterConditions.MinNav240;

            SliderNavD.HigherValue = pageMatrix.FilterConditions.MaxNavD;
            SliderNavD.LowerValue = pageMatrix.FilterConditions.MinNavD;

            SliderNavW.HigherValue = pageMatrix.FilterConditions.MaxNavW;
            SliderNavW.LowerValue = pageMatrix.FilterConditions.MinNavW;         

            // The config is saved only while Matrix is the active navigation item. Unlike
            // ResetSettings, this reset is persisted there.
            if (mainWindow.NavigationHandler.activeNavItem == Navigation.Matrix)
            {
                ConfigFileService.OverwriteConfig("matrixfilters", pageMatrix.FilterConditions);
            }

            // The flag is lowered only after the grid reset and the config write are done.
            isClearingSorting = false;
        }
    }
}
