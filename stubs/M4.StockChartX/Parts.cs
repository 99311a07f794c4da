// Stand-in for the parts of the M4 StockChartX library that the chart hands out (series,
// panels, line studies, bars and a colour helper), which no registry serves: they keep what they
// are given and draw nothing.
using System;
using System.Collections.Generic;
using System.Windows.Media;
using M4.StockChartX.LineStudies;

namespace M4.StockChartX
{
    /// <summary>A series of the chart with one value (or one bar) per record.</summary>
    public class Series
    {
        internal Series(string name, int panelIndex, SeriesTypeOHLC? ohlcType)
        {
            this.Name = name;
            this.PanelIndex = panelIndex;
            this.OHLCType = ohlcType;
        }

        internal string Name { get; }
        internal int PanelIndex { get; }
        internal SortedDictionary<DateTime, double[]> Values { get; } = new SortedDictionary<DateTime, double[]>();

        /// <summary>Close for the price series; null for series that are not part of a price group.</summary>
        public SeriesTypeOHLC? OHLCType { get; }
        public SeriesTypeEnum SeriesType { get; set; }
        public double StrokeThickness { get; set; } = 1;
        public Color StrokeColor { get; set; }
        public bool ShowInPanelTitle { get; set; } = true;
    }

    /// <summary>A panel of the chart; Index is its place in the chart's PanelsCollection.</summary>
    public class ChartPanel
    {
        internal ChartPanel(int index)
        {
            this.Index = index;
        }

        public int Index { get; }
        public int YAxisScalePrecision { get; set; } = 2;
        public Brush Background { get; set; }
        public Brush YAxesBackground { get; set; }
        public Brush TitleBarBackground { get; set; }
    }
}

namespace M4.StockChartX.LineStudies
{
    /// <summary>A drawing placed on a panel of the chart.</summary>
    public class LineStudy
    {
        public enum StudyTypeEnum { VerticalLine, HorizontalLine, TrendLine, Circle, Rectangle, FibonacciRetr, StaticText }

        internal LineStudy(StudyTypeEnum studyType, string key, Brush stroke, int panelIndex, object[] args)
        {
            this.StudyType = studyType;
            this.Key = key;
            this.Stroke = stroke;
            this.PanelIndex = panelIndex;
            this.Args = args;
        }

        internal StudyTypeEnum StudyType { get; }
        internal string Key { get; }
        internal Brush Stroke { get; }
        internal int PanelIndex { get; }
        internal object[] Args { get; set; }
    }

    /// <summary>A text drawing; its first argument is the text.</summary>
    public class StaticText : LineStudy
    {
        internal StaticText(string key, Brush stroke, int panelIndex, object[] args)
            : base(StudyTypeEnum.StaticText, key, stroke, panelIndex, args)
        {
        }

        public string FontName { get; set; }
        public FontFamily FontFamily { get; set; }

        public void SetArgs(object[] args)
        {
            this.Args = args;
        }
    }
}

namespace M4.Common
{
    public static class GlobalHelper
    {
        /// <summary>Perceived brightness of a colour, from 0 (black) to 1 (white).</summary>
        public static double Brightness(byte r, byte g, byte b)
        {
            return (0.299 * r + 0.587 * g + 0.114 * b) / 255.0;
        }
    }
}

namespace M4.Common.Classes
{
    /// <summary>One price bar; built with an object initializer.</summary>
    public class Bar
    {
        public DateTime BarTime { get; set; }
        public double Open { get; set; }
        public double High { get; set; }
        public double Low { get; set; }
        public double Close { get; set; }
    }
}
