/*
 * Hosts a price chart card that draws OHLC candles from a ChartPriceDataCollection and overlays
 * three line series for the box top, point of control and bottom, all taken from the same data
 * set. Callers first run Initialize to bind the owning window and pick scanner or matrix mode,
 * then supply data either through SetData, which renders at once, or through SetInitialData
 * followed by the windowed RenderChart overload. A timeframe picked in the list box is written to
 * the scanner or matrix grid, which then refreshes its chart info. The toolbar buttons forward
 * cursor, drawing and zoom commands to the embedded chart.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using M4.Common.Classes;
using M4.StockChartX;
using M4.StockChartX.LineStudies;
using DRANOVAN.Scanner.Elements.Code.Data;
using DRANOVAN.Scanner.Elements.Code.Data.Charts;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;

namespace DRANOVAN.Scanner.Elements.CustomControls.SCXCharts
{
    public partial class CardPriceChart
    {
        /// <summary>
        /// Owning window, reached by SetTimeframe to find the scanner or matrix grid; it is null
        /// until Initialize runs, so no timeframe change may happen before that.
        /// </summary>
        public Windows.ScannerWindow MainWindow;

        /// <summary>
        /// Single source for both layers of the chart: GetM4DataList feeds the candles and Data
        /// feeds the three box series, so both stay aligned on the same dates.
        /// </summary>
        public ChartPriceDataCollection ActiveDataSet { get; set; }

        /// <summary>
        /// Chooses which grid SetTimeframe drives: false means the scanner page grid, true means
        /// the matrix page grid.
        /// </summary>
        public bool IsMatrix { get; set; }

        /// <summary>
        /// Price precision handed to AddNewOHLCSeries; the windowed RenderChart overload reuses
        /// whatever value was stored last, so it must be set before that overload runs.
        /// </summary>
        public int Decimals { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public CardPriceChart()
        {
            this.InitializeComponent();
        }

        public void Initialize(Windows.ScannerWindow mainWindow, bool isMatrix)
        {
            // Both fields are assigned before SetTimeframe below, because SetTimeframe reads
            // IsMatrix and dereferences MainWindow.
            this.IsMatrix = isMatrix;
            this.MainWindow = mainWindow;

            // Checking the arrow button fires RBCursorArrow_OnChecked if it was not already
            // checked, which turns crosshairs off; this relies on InitializeComponent having
            // created SCXPriceChart.
            RBCursorArrow.IsChecked = true;

            // Writes Daily to the chosen grid and selects list index 1; if that changes the
            // selection, LBTimeframe_OnSelectionChanged calls back into SetTimeframe with the
            // selected item's Tag.
            SetTimeframe("Daily");
        }

        internal void SetInitialData(ChartPriceDataCollection data)
        {
            // Stores the data without drawing anything; RenderChart(int, int, int) is the call
            // that later renders it.
            ActiveDataSet = data;
        }

        internal void ReloadZoom()
        {
            this.SCXPriceChart.ReloadZoom();
        }

        internal void SetData(string symbol, ChartPriceDataCollection data, int decimals)
        {
            LblSymbol.Text = symbol;

            ActiveDataSet = data;
            Decimals = decimals;
            // The symbol becomes the candle series name and is also shown in LblSymbol.
            RenderChart(symbol);
        }

        internal void RenderChart(string symbol)
        {
            // Add Candles
            var quotes = ActiveDataSet.GetM4DataList();

            this.SCXPriceChart.Visibility = Visibility.Visible;
            // Candles must be added before Initialize and before the box series, which are
            // appended to the same chart afterwards.
            this.SCXPriceChart.AddNewOHLCSeries(symbol, quotes, Decimals);

            // Initialize the chart
            this.SCXPriceChart.Initialize();

            // Add Indicators
            AddIndicatorDRANOVANBoxes();
        }

        internal void RenderChart(int firstVisibleIndex, int lastVisibleIndex, int maxVisible) // метод постороения графика по свечам
        {
            // The candle series is always named "Price" here, whatever symbol the data belongs to.
            string symbol = "Price";

            // Add Candles
            var quotes = ActiveDataSet.GetM4DataList();

            this.SCXPriceChart.Visibility = Visibility.Visible;
            // The visible range arguments go straight to the chart, so the card opens already
            // zoomed to that window instead of showing every candle.
            this.SCXPriceChart.AddNewOHLCSeries(symbol, quotes, firstVisibleIndex, lastVisibleIndex, maxVisible, Decimals);

            // Initialize the chart
            this.SCXPriceChart.Initialize();

            // Add Indicators
            AddIndicatorDRANOVANBoxes();
        }

        private void AddIndicatorDRANOVANBoxes()
        {
            // Freeze and the later Melt bracket all series creation and point appends, with Update
            // then redrawing once at the end.
            this.SCXPriceChart.StockChartX.Freeze();

            // series creation

            Series topSeries = this.SCXPriceChart.StockChartX.AddSeries("DRANOVAN Box Top", 0);
            // Each series is created with panel index 0, the same second argument for all three;
            // AppendValue below finds a series by these exact name strings, so a renamed series
            // must be renamed in both places.
            Series midSeries = this.SCXPriceChart.StockChartX.AddSeries("DRANOVAN Box Point of Control", 0);
            Series botSeries = this.SCXPriceChart.StockChartX.AddSeries("DRANOVAN Box Bottom", 0);

            topSeries.StrokeThickness = 3;
            midSeries.StrokeThickness = 3;
            botSeries.StrokeThickness = 3;

            topSeries.SeriesType = SeriesTypeEnum.Line;
            midSeries.SeriesType = SeriesTypeEnum.Line;
            botSeries.SeriesType = SeriesTypeEnum.Line;

            topSeries.StrokeColor = SCXPriceChart.ChartSettings.DRANOVANBoxTopColor;
            midSeries.StrokeColor = SCXPriceChart.ChartSettings.DRANOVANBoxPoCColor;
            botSeries.StrokeColor = SCXPriceChart.ChartSettings.DRANOVANBoxBotColor;

            topSeries.ShowInPanelTitle = false;
            midSeries.ShowInPanelTitle = false;
            botSeries.ShowInPanelTitle = false;

            // adding points to series

            foreach (var box in ActiveDataSet.Data)
            {
                // One point per data element goes into each of the three series at that element's
                // Date; an empty Data leaves all three series with no points.
                SCXPriceChart.StockChartX.AppendValue("DRANOVAN Box Top", box.Date, box.BoxTop); // добавление в графику DRANOVAN_BoxTop
                SCXPriceChart.StockChartX.AppendValue("DRANOVAN Box Point of Control", box.Date, box.BoxPoc); // DRANOVAN_BoxPoC
                SCXPriceChart.StockChartX.AppendValue("DRANOVAN Box Bottom", box.Date, box.BoxBot); // DRANOVAN_BoxBot
            }

            // Melt must precede Update so the chart is unfrozen before it redraws.
            SCXPriceChart.StockChartX.Melt();
            SCXPriceChart.StockChartX.Update();
        }

        private void RBCursorArrow_OnChecked(object sender, RoutedEventArgs e)
        {
            // Arrow mode and crosshair mode toggle the same CrossHairs flag.
            SCXPriceChart.StockChartX.CrossHairs = false;
        }

        private void RBCursorCrossHairs_OnChecked(object sender, RoutedEventArgs e)
        {
            SCXPriceChart.StockChartX.CrossHairs = true;
        }

        private void BtnVerticalLine_OnClick(object sender, RoutedEventArgs e)
        {
            // Each drawing button passes only a study type to InitializePaintingObject; the chart
            // handles placement of the new object.
            SCXPriceChart.InitializePaintingObject(LineStudy.StudyTypeEnum.VerticalLine);
        }

        private void BtnHorizontalLine_OnClick(object sender, RoutedEventArgs e)
        {
            SCXPriceChart.InitializePaintingObject(LineStudy.StudyTypeEnum.HorizontalLine);
        }

        private void BtnTrendLine_OnClick(object sender, RoutedEventArgs e)
        {
            SCXPriceChart.InitializePaintingObject(LineStudy.StudyTypeEnum.TrendLine);
        }

        private void BtnCircle_OnClick(object sender, RoutedEventArgs e)
        {
            SCXPriceChart.InitializePaintingObject(LineStudy.StudyTypeEnum.Circle);
        }

        private void BtnSquare_OnClick(object sender, RoutedEventArgs e)
        {
            SCXPriceChart.InitializePaintingObject(LineStudy.StudyTypeEnum.Rectangle);
        }

        private void BtnFibRetracement_OnClick(object sender, RoutedEventArgs e)
        {
            SCXPriceChart.InitializePaintingObject(LineStudy.StudyTypeEnum.FibonacciRetr);
        }

        private void BtnText_OnClick(object sender, RoutedEventArgs e)
        {
            // StaticText studies take their text through the args array.
            SCXPriceChart.InitializePaintingObject(LineStudy.StudyTypeEnum.StaticText, new object[] { "TODO: implement me" });
        }

        private void BtnUp_OnClick(object sender, RoutedEventArgs e) // кнопка для стрелочки вверх
        {
            #region Wingding symbol

            var fontName = "Wingdings";
            var fontFamily = new FontFamily(fontName);
            var arrowUp = 'é';
            // The study's text is this one character, which is meant to be rendered in the
            // Wingdings font set below, not in the default font.
            var args = new object[] { new String(arrowUp, 1) };

            var studyText = SCXPriceChart.InitializePaintingObject(LineStudy.StudyTypeEnum.StaticText, args) as StaticText;
            // The args are passed to InitializePaintingObject and then set again on the returned
            // study, followed by the font name and family, which makes the character render in
            // Wingdings.
            studyText.SetArgs(args);
            studyText.FontName = fontName;
            studyText.FontFamily = fontFamily; // вот эта строчка отвечает за шрифт

            #endregion
        }
        /// <summary>
        /// Same as the up button with a different character.
        /// </summary>
        private void BtnDown_OnClick(object sender, RoutedEventArgs e) // кнопка для стрелочки вниз
        {
            #region Wingding symbol

            var fontName = "Wingdings";
            var fontFamily = new FontFamily(fontName);
            var arrowDown = 'ê';
            var args = new object[] { new String(arrowDown, 1) };

            var studyText = SCXPriceChart.InitializePaintingObject(LineStudy.StudyTypeEnum.StaticText, args) as StaticText;
            studyText.SetArgs(args);
            studyText.FontName = fontName;
            studyText.FontFamily = fontFamily; // вот эта строчка отвечает за шрифт

            #endregion
        }

        private void BtnClearDrawings_OnClick(object sender, RoutedEventArgs e)
        {
            // Removes every drawing placed with the buttons above.
            SCXPriceChart.ClearAllObjects();
        }

        private void BtnZoomIn_OnClick(object sender, RoutedEventArgs e)
        {
            // Zoom in, zoom out and reset all delegate straight to the embedded chart.
            SCXPriceChart.ZoomIn();
        }

        private void BtnZoomOut_OnClick(object sender, RoutedEventArgs e)
        {
            SCXPriceChart.ZoomOut();
        }

        private void BtnResetZoom_OnClick(object sender, RoutedEventArgs e)
        {
            SCXPriceChart.ResetZoom();
        }

        /// <summary>
        /// Sets timeframe
        /// </summary>
        internal void SetTimeframe(string timeframe)
        {
            if (!this.IsMatrix)
            {
                // While that grid's PriceChartWorker is busy the whole request is dropped. The
                // timeframe and the chart info stay as they were, and the list selection is put
                // back to the grid's timeframe (the list order follows Timeframes).
                if (!this.MainWindow.PageScanner.ScannerGrid.PriceChartWorker.IsBusy)
                {
                    // An empty or null timeframe skips every branch, and so does any unrecognised
                    // value, but UpdateChartInfo(true) still runs and refreshes the grid with its
                    // current timeframe.
                    if (!string.IsNullOrEmpty(timeframe))
                    {
                        // Tags map to grid timeframes and list positions: Weekly is 0, Daily is 1,
                        // "240" is 2 and "60" is 3.
                        if (timeframe == "Weekly")
                        {
                            this.MainWindow.PageScanner.ScannerGrid.Timeframe = Timeframes.Weekly;
                            this.LBTimeframe.SelectedIndex = 0;
                        }
                        if (timeframe == "Daily" || String.IsNullOrEmpty(timeframe))
                        {
                            this.MainWindow.PageScanner.ScannerGrid.Timeframe = Timeframes.Daily;
                            this.LBTimeframe.SelectedIndex = 1;
                        }
                        if (timeframe == "240")
                        {
                            this.MainWindow.PageScanner.ScannerGrid.Timeframe = Timeframes.Minutes240;
                            this.LBTimeframe.SelectedIndex = 2;
                        }
                        if (timeframe == "60")
                        {
                            this.MainWindow.PageScanner.ScannerGrid.Timeframe = Timeframes.Minutes60;
                            this.LBTimeframe.SelectedIndex = 3;
                        }
                    }
                    // The grid refreshes after any non-busy request, whether or not the timeframe
                    // changed.
                    this.MainWindow.PageScanner.ScannerGrid.UpdateChartInfo(true);
                }
                else
                {
                    this.LBTimeframe.SelectedIndex = (int)this.MainWindow.PageScanner.ScannerGrid.Timeframe;
                }
            }
            else
            {
                // The matrix branch repeats the scanner logic on the matrix page grid and its own
                // PriceChartWorker.
                if (!this.MainWindow.PageMatrix.MatrixGrid.PriceChartWorker.IsBusy)
                {
                    if (!string.IsNullOrEmpty(timeframe))
                    {
                        if (timeframe == "Weekly")
                        {
                            this.MainWindow.PageMatrix.MatrixGrid.Timeframe = Timeframes.Weekly;
                            this.LBTimeframe.SelectedIndex = 0;
                        }
                        if (timeframe == "Daily" || String.IsNullOrEmpty(timeframe))
                        {
                            this.MainWindow.PageMatrix.MatrixGrid.Timeframe = Timeframes.Daily;
                            this.LBTimeframe.SelectedIndex = 1;
                        }
                        if (timeframe == "240")
                        {
                            this.MainWindow.PageMatrix.MatrixGrid.Timeframe = Timeframes.Minutes240;
                            this.LBTimeframe.SelectedIndex = 2;
                        }
                        if (timeframe == "60")
                        {
                            this.MainWindow.PageMatrix.MatrixGrid.Timeframe = Timeframes.Minutes60;
                            this.LBTimeframe.SelectedIndex = 3;
                        }
                    }
                    this.MainWindow.PageMatrix.MatrixGrid.UpdateChartInfo(true);
                }
                else
                {
                    // While the matrix worker is busy the request is dropped in the same way, and
                    // the list is put back to the matrix grid's timeframe.
                    this.LBTimeframe.SelectedIndex = (int)this.MainWindow.PageMatrix.MatrixGrid.Timeframe;
                }
            }
        }

        private void LBTimeframe_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBoxItem item = LBTimeframe.SelectedItem as ListBoxItem;
            // A cleared selection gives a null item and is ignored.
            if (item != null)
            {
                // The item's Tag carries the timeframe key checked in SetTimeframe, such as
                // "Weekly" or "240".
                string tag = (string)item.Tag;
                SetTimeframe(tag);
            }
        }
    }
}
