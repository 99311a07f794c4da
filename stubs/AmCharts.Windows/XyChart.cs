// Stand-in for the AmCharts.Windows chart library, which no registry serves: keeps what it is
// given and draws nothing.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using AmCharts.Windows.Primitives;
using AmCharts.Windows.XY;

namespace AmCharts.Windows
{
    /// <summary>An XY chart that holds its graphs, axes and grids and shows an empty control.</summary>
    [ContentProperty("Graphs")]
    public class XyChart : Control
    {
        /// <summary>Filled from XAML through the property element XyChart.Graphs.</summary>
        public Collection<XyChartGraph> Graphs { get; } = new Collection<XyChartGraph>();

        public CoordinateAxis XAxis { get; set; }
        public CoordinateAxis YAxis { get; set; }
        public ValueGrid XGrid { get; set; }
        public ValueGrid YGrid { get; set; }
        public object Legend { get; set; }
        public bool LegendEnabled { get; set; } = true;

        /// <summary>Nothing is drawn, so a refresh only asks for a new render pass.</summary>
        public void Refresh()
        {
            this.InvalidateVisual();
        }
    }
}

namespace AmCharts.Windows.XY
{
    /// <summary>One graph of an XY chart: its items and the member paths read from them.</summary>
    public class XyChartGraph : DependencyObject
    {
        public IEnumerable DataItemsSource { get; set; }
        public string XMemberPath { get; set; }
        public string YMemberPath { get; set; }
        public string ValueMemberPath { get; set; }
    }
}

namespace AmCharts.Windows.Primitives
{
    public enum ValueTypes { Mode, String, Custom }

    /// <summary>Grid lines of a chart.</summary>
    public class ValueGrid
    {
        public int CountHint { get; set; }
        public Visibility Visibility { get; set; } = Visibility.Visible;
    }

    /// <summary>An axis of a chart: its stroke, labels and value kind.</summary>
    public class CoordinateAxis
    {
        public Brush Stroke { get; set; }
        public Brush ValuesForeground { get; set; }
        public int ValuesFrequency { get; set; } = 1;
        public bool SkipFirstValue { get; set; }
        public string[] XValuesArray { get; set; }
        public ValueTypes ValueType { get; set; }
    }
}
