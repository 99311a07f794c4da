// Stand-in for the RangeSlider of the Xceed WPF Toolkit, which no registry serves: a small
// working slider with two thumbs that drag LowerValue and HigherValue within Minimum..Maximum.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// A slider with a lower and a higher value. Minimum &lt;= LowerValue &lt;= HigherValue &lt;=
    /// Maximum is kept by coercion; a value held back by the other one takes its own setting again
    /// once the other moves out of the way. Thumb.DragCompleted bubbles up from the two thumbs.
    /// </summary>
    [TemplatePart(Name = "PART_LowerThumb", Type = typeof(Thumb))]
    [TemplatePart(Name = "PART_HigherThumb", Type = typeof(Thumb))]
    [TemplatePart(Name = "PART_Range", Type = typeof(FrameworkElement))]
    public class RangeSlider : Control
    {
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            nameof(Minimum), typeof(double), typeof(RangeSlider),
            new PropertyMetadata(0.0, OnRangeChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            nameof(Maximum), typeof(double), typeof(RangeSlider),
            new PropertyMetadata(100.0, OnRangeChanged, (d, v) => Math.Max((double)v, ((RangeSlider)d).Minimum)));

        public static readonly DependencyProperty LowerValueProperty = DependencyProperty.Register(
            nameof(LowerValue), typeof(double), typeof(RangeSlider),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((RangeSlider)d).OnValueChanged(HigherValueProperty), CoerceLower));

        public static readonly DependencyProperty HigherValueProperty = DependencyProperty.Register(
            nameof(HigherValue), typeof(double), typeof(RangeSlider),
            new FrameworkPropertyMetadata(100.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((RangeSlider)d).OnValueChanged(LowerValueProperty), CoerceHigher));

        private Thumb lowerThumb;
        private Thumb higherThumb;
        private FrameworkElement range;

        static RangeSlider()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RangeSlider), new FrameworkPropertyMetadata(typeof(RangeSlider)));
        }

        public double Minimum
        {
            get { return (double)this.GetValue(MinimumProperty); }
            set { this.SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)this.GetValue(MaximumProperty); }
            set { this.SetValue(MaximumProperty, value); }
        }

        public double LowerValue
        {
            get { return (double)this.GetValue(LowerValueProperty); }
            set { this.SetValue(LowerValueProperty, value); }
        }

        public double HigherValue
        {
            get { return (double)this.GetValue(HigherValueProperty); }
            set { this.SetValue(HigherValueProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (this.lowerThumb != null)
                this.lowerThumb.DragDelta -= this.OnLowerDragDelta;
            if (this.higherThumb != null)
                this.higherThumb.DragDelta -= this.OnHigherDragDelta;

            this.lowerThumb = this.GetTemplateChild("PART_LowerThumb") as Thumb;
            this.higherThumb = this.GetTemplateChild("PART_HigherThumb") as Thumb;
            this.range = this.GetTemplateChild("PART_Range") as FrameworkElement;

            if (this.lowerThumb != null)
                this.lowerThumb.DragDelta += this.OnLowerDragDelta;
            if (this.higherThumb != null)
                this.higherThumb.DragDelta += this.OnHigherDragDelta;
            this.PlaceThumbs();
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            this.PlaceThumbs();
        }

        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var slider = (RangeSlider)d;
            slider.CoerceValue(MaximumProperty);
            slider.CoerceValue(LowerValueProperty);
            slider.CoerceValue(HigherValueProperty);
            slider.PlaceThumbs();
        }

        private static object CoerceLower(DependencyObject d, object value)
        {
            var slider = (RangeSlider)d;
            return Math.Max(slider.Minimum, Math.Min((double)value, Math.Min(slider.HigherValue, slider.Maximum)));
        }

        private static object CoerceHigher(DependencyObject d, object value)
        {
            var slider = (RangeSlider)d;
            return Math.Min(slider.Maximum, Math.Max((double)value, Math.Max(slider.LowerValue, slider.Minimum)));
        }

        private void OnValueChanged(DependencyProperty other)
        {
            this.CoerceValue(other);
            this.PlaceThumbs();
        }

        /// <summary>
        /// Only the horizontal part of a drag moves the thumbs. The Xceed RangeSlider also has an
        /// Orientation property for a vertical layout, which this stub does not have.
        /// </summary>
        private void OnLowerDragDelta(object sender, DragDeltaEventArgs e)
        {
            this.LowerValue += e.HorizontalChange * this.ValuePerPixel;
        }

        private void OnHigherDragDelta(object sender, DragDeltaEventArgs e)
        {
            this.HigherValue += e.HorizontalChange * this.ValuePerPixel;
        }

        /// <summary>Width the thumbs travel: the control minus one thumb.</summary>
        private double TrackWidth => Math.Max(0, this.ActualWidth - (this.lowerThumb?.ActualWidth ?? 0));

        private double ValuePerPixel => this.TrackWidth > 0 ? (this.Maximum - this.Minimum) / this.TrackWidth : 0;

        private double Offset(double value)
        {
            double span = this.Maximum - this.Minimum;
            return span > 0 ? (value - this.Minimum) / span * this.TrackWidth : 0;
        }

        private void PlaceThumbs()
        {
            if (this.lowerThumb == null || this.higherThumb == null)
                return;
            double lower = this.Offset(this.LowerValue);
            double higher = this.Offset(this.HigherValue);
            this.lowerThumb.Margin = new Thickness(lower, 0, 0, 0);
            this.higherThumb.Margin = new Thickness(higher, 0, 0, 0);
            if (this.range != null)
            {
                this.range.Margin = new Thickness(lower + this.lowerThumb.ActualWidth / 2, 0, 0, 0);
                this.range.Width = higher - lower;
            }
        }
    }
}
