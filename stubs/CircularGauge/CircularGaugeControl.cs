// Stand-in for the CircularGauge control, which no registry serves: keeps its value, range and
// dial text and draws nothing.
using System.Windows;
using System.Windows.Controls;

namespace CircularGauge
{
    /// <summary>A round gauge on a MinValue..MaxValue scale (0..100 unless set otherwise).</summary>
    public class CircularGaugeControl : Control
    {
        /// <summary>Bound in XAML, so it is a dependency property.</summary>
        public static readonly DependencyProperty CurrentValueProperty = DependencyProperty.Register(
            nameof(CurrentValue), typeof(double), typeof(CircularGaugeControl),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double CurrentValue
        {
            get { return (double)this.GetValue(CurrentValueProperty); }
            set { this.SetValue(CurrentValueProperty, value); }
        }

        public double MinValue { get; set; } = 0;
        public double MaxValue { get; set; } = 100;
        public double OptimalRangeStartValue { get; set; }
        public double OptimalRangeEndValue { get; set; }
        public double AboveOptimalRangeStartValue { get; set; }
        public double BelowOptimalRangeEndValue { get; set; }
        public string DialText { get; set; }
    }
}
