/*
 * A WPF control that wraps a StockChartX chart. The constructor sets the candlestick type and
 * subscribes to load, zoom and scroll events. Initialize applies a default PriceChartSettings,
 * which the line-study helpers need through ChartSettings. Each AddNew*Series call wipes the chart
 * and rebuilds one panel with one series. The zoom and scroll handlers record the visible range in
 * StoredZoomFirst/StoredZoomLast, and ReloadZoom puts it back.
 */
namespace DRANOVAN.Scanner.Elements.CustomControls.SCXCharts;

using Code.Data.Charts;
using Code.Data.Main;
using Code.Helpers;
using M4.Common;
using M4.Common.Classes;
using M4.StockChartX;
using M4.StockChartX.LineStudies;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Color = System.Windows.Media.Color;
using Control = System.Windows.Controls.Control;
using Series = M4.StockChartX.Series;

public partial class SCXChart : UserControl
{
    /// <summary>
    /// Replaced by the panel created in each AddNew*Series call.
    /// </summary>
    internal ChartPanel ActiveChart { get; set; }
    /// <summary>
    /// Stays null until Initialize runs SetChartSettings. InitializePaintingObject reads LineColor
    /// from it.
    /// </summary>
    internal PriceChartSettings ChartSettings { get; set; }

    public SCXChart()
    {
        InitializeComponent();
        StockChartX.LicenseKey =
            "YOUR_STOCKCHARTX_LICENSE_KEY";
        StockChartX.ChartType = ChartTypeEnum.CandleStick;

        StockChartX.ChartLoaded += StockChartXOnChartLoaded;
        StockChartX.ChartZoom += StockChartX_ChartZoom;
        StockChartX.ChartScroll += StockChartX_ChartScroll;
    }

    /// <summary>
    /// Sets fixed gray shades on the same info-panel and scroller properties that SetChartSettings
    /// sets, so whichever of the two runs last decides those colors.
    /// </summary>
    private void StockChartXOnChartLoaded(object sender, EventArgs eventArgs)
    {
        StockChartX.InfoPanelLabelsBackground = new SolidColorBrush(Color.FromRgb(53, 53, 53));
        StockChartX.InfoPanelLabelsForeground = Brushes.WhiteSmoke;
        StockChartX.InfoPanelValuesBackground = new SolidColorBrush(Color.FromRgb(83, 83, 83));

        StockChartX.ChartScrollerProperties.ThumbBackground = Brushes.Black;
        StockChartX.ChartScrollerProperties.HandleBackground = new SolidColorBrush(
            Color.FromRgb(120, 120, 120));
        StockChartX.ChartScrollerProperties.HandleStroke = new SolidColorBrush(
            Color.FromRgb(120, 120, 120));
        StockChartX.ChartScrollerProperties.Background = new SolidColorBrush(
            Color.FromRgb(90, 90, 90));
        StockChartX.ChartScrollerProperties.ThumbStroke = Brushes.Black;
        StockChartX.ChartScrollerProperties.TrendBackground = new SolidColorBrush(
            Color.FromRgb(53, 53, 53));
        StockChartX.ChartScrollerProperties.TrendStroke = new SolidColorBrush(
            Color.FromRgb(33, 33, 33));
    }

    /// <summary>
    /// The 10,10 grid patterns set here are replaced by the ones SetChartSettings assigns just
    /// after.
    /// </summary>
    internal void Initialize()
    {
        StockChartX.VolumeDivisor = 1;
        StockChartX.VerticalGridLinePattern = new DoubleCollection(new[]{10.0,10.0});
        StockChartX.HorizontalGridLinePattern = new DoubleCollection(new[]{ 10.0, 10.0 });
        StockChartX.RealTimeXLabels = true;
        StockChartX.DisableZoomArea = false;
        StockChartX.ThreeDStyle = false;

        SetChartSettings(new PriceChartSettings());

        StockChartX.Update(true);
    }

    /// <summary>
    /// Both values at 0 mean no zoom or scroll has been recorded yet, so the current range is left
    /// alone. A real 0..0 range is also skipped.
    /// </summary>
    internal void ReloadZoom()
    {
        if (StoredZoomFirst == 0 && StoredZoomLast == 0)
            return;
        StockChartX.FirstVisibleRecord = StoredZoomFirst;
        StockChartX.LastVisibleRecord = StoredZoomLast;
    }

    /// <summary>
    /// Shows the last 100 bars. For example, 250 bars give a range of 150..250, and 60 bars give
    /// -40, which is clamped to 0. The cap is 300 visible records.
    /// </summary>
    internal void AddNewOHLCSeries(string seriesName, List<Bar> data, int decimals)
    {
        var firstVisibleRecord = data.Count() - 100;
        var lastVisibleRecord = data.Count();
        var maxVisibleRecords = 300;

        if (firstVisibleRecord < 0)
            firstVisibleRecord = 0;

        AddNewOHLCSeries(seriesName, data, firstVisibleRecord, lastVisibleRecord, maxVisibleRecords, decimals);
    }

    /// <summary>
    /// ClearAll removes earlier series, so only one symbol is shown at a time. The rebuild runs
    /// between Freeze and Melt, and Update follows.
    /// </summary>
    internal void AddNewOHLCSeries(string seriesName, List<Bar> data, int firstVisibleRecord, int lastVisibleRecord, int maxVisibleRecords, int decimals)
    {
        StockChartX.Freeze();
        StockChartX.ClearAll();

        StockChartX.Symbol = seriesName;

        ActiveChart = StockChartX.AddChartPanel();
        var candleSeries = StockChartX.AddOHLCSeries(seriesName);
        // AddOHLCSeries returns several series; only the Close one is hidden from the panel title.
        // SingleOrDefault throws if more than one matches.
        var series = candleSeries
            .SingleOrDefault(x => x.OHLCType == SeriesTypeOHLC.Close);
        series.ShowInPanelTitle = false;

        // Bar prices are converted to double for the chart.
        foreach (var item in data)
            StockChartX.AppendOHLCValues(seriesName, item.BarTime, (double)item.Open, (double)item.High, (double)item.Low, (double)item.Close);

        // The visible range is set after the data is appended, so it refers to the records just
        // loaded.
        StockChartX.FirstVisibleRecord = firstVisibleRecord;
        StockChartX.LastVisibleRecord = lastVisibleRecord;
        StockChartX.MaxVisibleRecords = maxVisibleRecords;
        // Sets the Y-axis precision on the new panel only.
        ActiveChart.YAxisScalePrecision = decimals;
        StockChartX.Melt();
        StockChartX.Update();
    }
    

    /// <summary>
    /// Same rebuild as the OHLC version, with one value per entry and no Y-axis precision.
    /// </summary>
    internal void AddNewLineSeries(string seriesName, List<LineChartEntry> data, int firstVisibleRecord, int lastVisibleRecord, int maxVisibleRecords)
    {
        StockChartX.Freeze();
        StockChartX.ClearAll();

        StockChartX.Symbol = seriesName;

        ActiveChart = StockChartX.AddChartPanel();
        StockChartX.AddLineSeries(seriesName);

        foreach (var item in data)
            StockChartX.AppendValue(seriesName, item.Date, item.Value);

        StockChartX.FirstVisibleRecord = firstVisibleRecord;
        StockChartX.LastVisibleRecord = lastVisibleRecord;
        StockChartX.MaxVisibleRecords = maxVisibleRecords;
        StockChartX.Melt();
        StockChartX.Update();
    }

    /// <summary>
    /// ChartSettings is assigned before any styling. An exception logs the error and skips the
    /// remaining assignments, but Update still runs.
    /// </summary>
    private void SetChartSettings(PriceChartSettings settings)
    {
        try
        {
            ChartSettings = settings;

            StockChartX.UpColor = settings.BullColor;
            StockChartX.DownColor = settings.BearColor;
            StockChartX.Background = new SolidColorBrush(settings.BackgroundColor);
            StockChartX.CandleUpOutlineColor = settings.BarUpColor;
            StockChartX.FontForeground = new SolidColorBrush(settings.ForeColor);
            StockChartX.GridStroke = new SolidColorBrush(settings.GridColor);
            StockChartX.CandleDownOutlineColor = settings.BarDownColor;
            StockChartX.CalendarBackground = new SolidColorBrush(settings.BackgroundColor);
            StockChartX.PriceStyle = PriceStyleEnum.psStandard;
            StockChartX.VerticalGridLinePattern = new DoubleCollection(new[] { 10.0, 0.0 });
            StockChartX.HorizontalGridLinePattern = new DoubleCollection(new[] { 10.0, 0.0 });
            StockChartX.InfoPanelLabelsBackground = Brushes.Transparent;
            StockChartX.InfoPanelLabelsForeground = new SolidColorBrush(settings.ForeColor);
            StockChartX.InfoPanelValuesBackground = Brushes.Transparent;
            StockChartX.InfoPanelPosition = InfoPanelPositionEnum.Top;

            StockChartX.ChartScrollerProperties.ThumbBackground = new SolidColorBrush(settings.ScrollerAreaActiveBackground);
            StockChartX.ChartScrollerProperties.HandleBackground = new SolidColorBrush(settings.ScrollerBackground);
            StockChartX.ChartScrollerProperties.HandleStroke = new SolidColorBrush(settings.ScrollerBackground);
            StockChartX.ChartScrollerProperties.Background = new SolidColorBrush(settings.ScrollerBackground);
            StockChartX.ChartScrollerProperties.ThumbStroke = new SolidColorBrush(settings.ScrollerAreaActiveBackground);
            StockChartX.ChartScrollerProperties.TrendBackground = new SolidColorBrush(settings.ScrollerAreaBackground);
            StockChartX.ChartScrollerProperties.TrendStroke = new SolidColorBrush(settings.ScrollerAreaBackground);

            // Only recolors a Close series that already exists. Series added later are not
            // recolored by this call.
            var priceSeries = StockChartX.SeriesCollection
                .FirstOrDefault(series => series.OHLCType == SeriesTypeOHLC.Close);
            if (priceSeries != null)
                priceSeries.StrokeColor = settings.LineColor;

            // Picks black title bars when GlobalHelper.Brightness of the background exceeds 0.5,
            // and white otherwise.
            var infoPanelColor =
                GlobalHelper.Brightness(settings.BackgroundColor.R, settings.BackgroundColor.G, settings.BackgroundColor.B) > 0.5 ? Colors.Black : Colors.White;

            foreach (var panel in StockChartX.PanelsCollection)
            {
                panel.Background = new SolidColorBrush(settings.BackgroundColor);
                panel.YAxesBackground = new SolidColorBrush(settings.BackgroundColor);
                // The panel at index 0 keeps its own title bar background.
                if (panel.Index != 0)
                    panel.TitleBarBackground = new SolidColorBrush(infoPanelColor);
            }
        }
        catch (Exception e)
        {
            Logger.GetInstance().LogError("Failed to apply chart style:" + e.ToString());
        }
        StockChartX.Update();
    }

    /// <summary>
    /// Records the visible range for ReloadZoom, the same way the zoom handler does.
    /// </summary>
    private void StockChartX_ChartScroll(object sender, EventArgs e)
    {
        StoredZoomFirst = StockChartX.FirstVisibleRecord;
        StoredZoomLast = StockChartX.LastVisibleRecord;
    }

    /// <summary>
    /// Both start at 0, which ReloadZoom treats as nothing recorded.
    /// </summary>
    private int StoredZoomFirst { get; set; }
    private int StoredZoomLast { get; set; }

    private void StockChartX_ChartZoom(object sender, EventArgs e)
    {
        StoredZoomFirst = StockChartX.FirstVisibleRecord;
        StoredZoomLast = StockChartX.LastVisibleRecord;
    }

    /// <summary>
    /// Needs Initialize to have run first, because it reads ChartSettings.LineColor.
    /// </summary>
    public LineStudy InitializePaintingObject(LineStudy.StudyTypeEnum studyType)
    {
        return StockChartX.AddLineStudy(studyType, "", new SolidColorBrush(ChartSettings.LineColor));
    }

    public LineStudy InitializePaintingObject(LineStudy.StudyTypeEnum studyType, object[] args)
    {
         return StockChartX.AddLineStudy(studyType, "", new SolidColorBrush(ChartSettings.LineColor), args);
    }

    /// <summary>
    /// Takes an explicit color and panel index instead of ChartSettings, and calls CreateLineStudy
    /// rather than AddLineStudy.
    /// </summary>
    public LineStudy PaintObject(LineStudy.StudyTypeEnum studyType, SolidColorBrush color, int panelIndex, object[] args)
    {
        return StockChartX.CreateLineStudy(studyType, "", color, panelIndex, args);
    }

    public void ClearAllObjects()
    {
        // Copies the studies first so RemoveObject does not change the collection being
        // enumerated.
        List<LineStudy> studies = new List<LineStudy>();

        foreach (var ls in StockChartX.LineStudiesCollection)
        {
            studies.Add(ls);
        }

        foreach (var ls in studies)
        {
            StockChartX.RemoveObject(ls);
        }
    }

    /// <summary>
    /// Keeps the zoomed width but anchors the view at the newest record. For example, a zoomed
    /// range of 100..170 with 500 records becomes 430..500.
    /// </summary>
    public void ZoomIn()
    {
        StockChartX.ZoomIn(30);
        var dif = StockChartX.LastVisibleRecord - StockChartX.FirstVisibleRecord;
        StockChartX.LastVisibleRecord = StockChartX.RecordCount;
        StockChartX.FirstVisibleRecord = StockChartX.RecordCount - dif;
    }

    /// <summary>
    /// Same end-anchoring as ZoomIn, applied after zooming out by 30.
    /// </summary>
    public void ZoomOut()
    {
        StockChartX.ZoomOut(30);
        var dif = StockChartX.LastVisibleRecord - StockChartX.FirstVisibleRecord;
        StockChartX.LastVisibleRecord = StockChartX.RecordCount;
        StockChartX.FirstVisibleRecord = StockChartX.RecordCount - dif;
    }

    /// <summary>
    /// Shows the last 50 records. For example, 200 records give 150..200, and 30 records give
    /// 0..30. It also stores this range so ReloadZoom restores it.
    /// </summary>
    public void ResetZoom()
    {
        StockChartX.LastVisibleRecord = StockChartX.RecordCount;
        var count = StockChartX.RecordCount > 50 ? StockChartX.RecordCount - 50 : 0;
        StockChartX.FirstVisibleRecord = count;
        StoredZoomFirst = StockChartX.FirstVisibleRecord;
        StoredZoomLast = StockChartX.LastVisibleRecord;
    }
}
