// Stand-in for the M4 StockChartX stock chart control, which no registry serves: it keeps its
// series, values, records and line studies so that the program's calls change its state, and
// draws nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using M4.StockChartX.LineStudies;

namespace M4.StockChartX
{
    public enum ChartTypeEnum { CandleStick }

    public enum PriceStyleEnum { psStandard }

    public enum InfoPanelPositionEnum { Top }

    public enum SeriesTypeEnum { Line }

    public enum SeriesTypeOHLC { Close }

    /// <summary>Brushes of the scroller under the chart.</summary>
    public class ChartScrollerProperties
    {
        public Brush ThumbBackground { get; set; }
        public Brush HandleBackground { get; set; }
        public Brush HandleStroke { get; set; }
        public Brush Background { get; set; }
        public Brush ThumbStroke { get; set; }
        public Brush TrendBackground { get; set; }
        public Brush TrendStroke { get; set; }
    }

    /// <summary>
    /// The chart. Records are the distinct time stamps appended to any series; each series keeps
    /// one value (or one open/high/low/close bar) per record.
    /// </summary>
    public class StockChartX : Control
    {
        private readonly List<Series> series = new List<Series>();
        private readonly List<ChartPanel> panels = new List<ChartPanel>();
        private readonly List<LineStudy> studies = new List<LineStudy>();
        private readonly SortedSet<DateTime> records = new SortedSet<DateTime>();
        private bool frozen;

        public StockChartX()
        {
            RoutedEventHandler onLoaded = null;
            onLoaded = (sender, e) =>
            {
                this.Loaded -= onLoaded;
                this.ChartLoaded?.Invoke(this, EventArgs.Empty);
            };
            this.Loaded += onLoaded;
        }

        /// <summary>Raised once, the first time the control is loaded.</summary>
        public event EventHandler ChartLoaded;

        /// <summary>Raised by ZoomIn and ZoomOut after the visible range has changed.</summary>
        public event EventHandler ChartZoom;

#pragma warning disable CS0067 // Raised by scrolling with the mouse, which a control that draws nothing has no way to do.
        public event EventHandler ChartScroll;
#pragma warning restore CS0067

        /// <summary>Kept as given; nothing reads or checks it.</summary>
        public string LicenseKey { get; set; }
        public string Symbol { get; set; }
        public ChartTypeEnum ChartType { get; set; }
        public PriceStyleEnum PriceStyle { get; set; }
        public InfoPanelPositionEnum InfoPanelPosition { get; set; }

        public Brush InfoPanelLabelsBackground { get; set; }
        public Brush InfoPanelLabelsForeground { get; set; }
        public Brush InfoPanelValuesBackground { get; set; }
        public Brush FontForeground { get; set; }
        public Brush GridStroke { get; set; }
        public Brush CalendarBackground { get; set; }
        public ChartScrollerProperties ChartScrollerProperties { get; } = new ChartScrollerProperties();

        public Color UpColor { get; set; }
        public Color DownColor { get; set; }
        public Color CandleUpOutlineColor { get; set; }
        public Color CandleDownOutlineColor { get; set; }

        public int VolumeDivisor { get; set; } = 1;
        public DoubleCollection VerticalGridLinePattern { get; set; }
        public DoubleCollection HorizontalGridLinePattern { get; set; }
        public bool RealTimeXLabels { get; set; }
        public bool DisableZoomArea { get; set; }
        public bool ThreeDStyle { get; set; }
        public bool CrossHairs { get; set; }
        public bool IsChartScrollerVisible { get; set; } = true;

        public int FirstVisibleRecord { get; set; }
        public int LastVisibleRecord { get; set; }
        public int MaxVisibleRecords { get; set; }
        public int RecordCount => this.records.Count;

        public IReadOnlyList<Series> SeriesCollection => this.series;
        public IReadOnlyList<ChartPanel> PanelsCollection => this.panels;
        public IReadOnlyList<LineStudy> LineStudiesCollection => this.studies;

        /// <summary>Nothing is drawn, so an update only asks for a render pass, and not while frozen.</summary>
        public void Update(bool recalculate = false)
        {
            if (!this.frozen)
                this.InvalidateVisual();
        }

        public void Freeze()
        {
            this.frozen = true;
        }

        public void Melt()
        {
            this.frozen = false;
        }

        /// <summary>Removes all panels, series, records and line studies.</summary>
        public void ClearAll()
        {
            this.series.Clear();
            this.panels.Clear();
            this.studies.Clear();
            this.records.Clear();
            this.FirstVisibleRecord = 0;
            this.LastVisibleRecord = 0;
        }

        public ChartPanel AddChartPanel()
        {
            var panel = new ChartPanel(this.panels.Count);
            this.panels.Add(panel);
            return panel;
        }

        /// <summary>
        /// Adds the price series on the newest panel. It is returned as a group with one member,
        /// the Close series, which keeps the whole bar for each record.
        /// </summary>
        public Series[] AddOHLCSeries(string name)
        {
            return new[] { this.Add(new Series(name, this.LastPanelIndex, SeriesTypeOHLC.Close)) };
        }

        public Series AddLineSeries(string name)
        {
            return this.Add(new Series(name, this.LastPanelIndex, null) { SeriesType = SeriesTypeEnum.Line });
        }

        public Series AddSeries(string name, int panelIndex)
        {
            return this.Add(new Series(name, panelIndex, null));
        }

        /// <summary>Adds a bar to the named price series; an unknown name is ignored.</summary>
        public void AppendOHLCValues(string name, DateTime time, double open, double high, double low, double close)
        {
            this.Append(name, time, new[] { open, high, low, close });
        }

        /// <summary>Adds a value to the named series; an unknown name is ignored.</summary>
        public void AppendValue(string name, DateTime time, double value)
        {
            this.Append(name, time, new[] { value });
        }

        /// <summary>Adds a line study on the first panel.</summary>
        public LineStudy AddLineStudy(LineStudy.StudyTypeEnum studyType, string key, Brush stroke, object[] args = null)
        {
            return this.CreateLineStudy(studyType, key, stroke, 0, args);
        }

        public LineStudy CreateLineStudy(LineStudy.StudyTypeEnum studyType, string key, Brush stroke, int panelIndex, object[] args)
        {
            LineStudy study = studyType == LineStudy.StudyTypeEnum.StaticText
                ? new StaticText(key, stroke, panelIndex, args)
                : new LineStudy(studyType, key, stroke, panelIndex, args);
            this.studies.Add(study);
            return study;
        }

        public void RemoveObject(LineStudy study)
        {
            this.studies.Remove(study);
        }

        /// <summary>Moves the first visible record right by the given number of records.</summary>
        public void ZoomIn(int records)
        {
            this.FirstVisibleRecord = Math.Max(0, Math.Min(this.FirstVisibleRecord + records, this.LastVisibleRecord - 1));
            this.ChartZoom?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Moves the first visible record left by the given number of records.</summary>
        public void ZoomOut(int records)
        {
            this.FirstVisibleRecord = Math.Max(0, this.FirstVisibleRecord - records);
            this.ChartZoom?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Writes a blank picture of the control's size, filled with its background.</summary>
        public void SaveAsImage(string fileName)
        {
            int width = Math.Max(1, (int)Math.Ceiling(this.ActualWidth));
            int height = Math.Max(1, (int)Math.Ceiling(this.ActualHeight));
            var visual = new DrawingVisual();
            using (DrawingContext context = visual.RenderOpen())
                context.DrawRectangle(this.Background ?? Brushes.White, null, new Rect(0, 0, width, height));
            var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);

            BitmapEncoder encoder = string.Equals(Path.GetExtension(fileName), ".png", StringComparison.OrdinalIgnoreCase)
                ? new PngBitmapEncoder()
                : new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (Stream stream = File.Create(fileName))
                encoder.Save(stream);
        }

        private int LastPanelIndex => Math.Max(0, this.panels.Count - 1);

        private Series Add(Series item)
        {
            this.series.Add(item);
            return item;
        }

        private void Append(string name, DateTime time, double[] values)
        {
            Series target = this.series.FirstOrDefault(s => s.Name == name);
            if (target == null)
                return;
            target.Values[time] = values;
            this.records.Add(time);
        }
    }
}
