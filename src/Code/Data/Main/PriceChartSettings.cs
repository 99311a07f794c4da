/*
 * Holds the color palette for a price chart: backgrounds, bull and bear colors, bar colors, grid
 * and line colors, and colors for moving averages, indicators and profile lines. The constructor
 * fills every property from the dark palette, so a new instance is ready without further setup. A
 * second private method holds a light palette built the same way. Every property keeps a public
 * setter, so a caller can change any single color afterwards, and the last assignment wins. Colors
 * are parsed from hex strings with WPF's ColorConverter or taken from the named Colors values.
 */
using DRANOVAN.Scanner.Elements.Code.Helpers;

namespace DRANOVAN.Scanner.Elements.Code.Data.Main
{
    /// <summary>
    /// A plain mutable holder with no change notification, so readers see whatever was last
    /// assigned.
    /// </summary>
    public class PriceChartSettings
    {
        /// <summary>
        /// Backgrounds for the info panel and the scroller. ScrollerAreaActiveBackground is set
        /// apart from ScrollerAreaBackground so that each palette can give the two states different
        /// values.
        /// </summary>
        public System.Windows.Media.Color InfoPanelBackground { get; set; }
        public System.Windows.Media.Color ScrollerBackground { get; set; }
        public System.Windows.Media.Color ScrollerAreaBackground { get; set; }
        public System.Windows.Media.Color ScrollerAreaActiveBackground { get; set; }
        /// <summary>
        /// Bull and Bear are separate from BarUp and BarDown, but each palette gives each pair the
        /// same hex string. If one member of a pair is edited alone, the two will differ.
        /// </summary>
        public System.Windows.Media.Color BullColor { get; set; }
        public System.Windows.Media.Color BearColor { get; set; }
        public System.Windows.Media.Color BackgroundColor { get; set; }
        public System.Windows.Media.Color YAxisBackgroundColor { get; set; }
        public System.Windows.Media.Color BarUpColor { get; set; }
        public System.Windows.Media.Color ForeColor { get; set; }
        public System.Windows.Media.Color GridColor { get; set; }
        public System.Windows.Media.Color BarDownColor { get; set; }
        public System.Windows.Media.Color LineColor { get; set; }
        /// <summary>
        /// ATR and LTForce indicator colors. Both palettes use the same strings for them.
        /// </summary>
        public System.Windows.Media.Color ATRColor { get; set; }
        public System.Windows.Media.Color LTForceColor { get; set; }
        /// <summary>
        /// Four simple and four exponential moving-average colors, one for each period. Both
        /// palettes give them identical hex strings.
        /// </summary>
        public System.Windows.Media.Color MA5Color { get; set; }
        public System.Windows.Media.Color MA20Color { get; set; }
        public System.Windows.Media.Color MA50Color { get; set; }
        public System.Windows.Media.Color MA200Color { get; set; }
        public System.Windows.Media.Color EMA5Color { get; set; }
        public System.Windows.Media.Color EMA20Color { get; set; }
        public System.Windows.Media.Color EMA50Color { get; set; }
        public System.Windows.Media.Color EMA200Color { get; set; }
        /// <summary>
        /// Colors for the profile's top, PoC and bottom lines. In the dark palette, top and bottom
        /// reuse the strings of the bear and bull colors.
        /// </summary>
        public System.Windows.Media.Color DRANOVANBoxTopColor { get; set; }
        public System.Windows.Media.Color DRANOVANBoxPoCColor { get; set; }
        public System.Windows.Media.Color DRANOVANBoxBotColor { get; set; }

        /// <summary>
        /// Always applies the dark palette. No constructor parameter selects the light one.
        /// </summary>
        public PriceChartSettings ()
        {
            GetDarkTheme();
        }

        /// <summary>
        /// Each hex string has six digits, which WPF reads as fully opaque. ConvertFromString
        /// returns an object, so the cast is needed, and it throws on a string it cannot parse,
        /// which would make the constructor fail.
        /// </summary>
        private void GetDarkTheme ()
        {
            BullColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#01c853");
            BarUpColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#01c853");
            BearColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#e47271");
            BarDownColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#e47271");
            BackgroundColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#323232");
            // Named Colors values need no parsing.
            ForeColor = System.Windows.Media.Colors.White;
            // Transparent has zero alpha, so anything drawn with the grid color is invisible.
            GridColor = System.Windows.Media.Colors.Transparent;
            LineColor = System.Windows.Media.Colors.White;
            YAxisBackgroundColor = System.Windows.Media.Colors.Transparent;
            // This assignment replaces the one just above, so the axis background ends up with the
            // same string as InfoPanelBackground.
            YAxisBackgroundColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#eaeaf2");
            InfoPanelBackground = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#eaeaf2");
            // The scroller area and the scroller use different strings, and ScrollerBackground
            // matches BackgroundColor.
            ScrollerAreaBackground = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#1a1a1a");
            ScrollerBackground = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#323232");
            // Same string as BullColor, so the active scroller area matches the up color.
            ScrollerAreaActiveBackground = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#01c853");
            LTForceColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#ff00ff");
            ATRColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#ffffff");
            MA5Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#ffff21");
            MA20Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#2121ff");
            MA50Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#ffd3d3");
            MA200Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#1cd8d8");
            EMA5Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#ffff91");
            EMA20Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#9191ff");
            EMA50Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#ffd9d9");
            EMA200Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#9cd8d8");
            DRANOVANBoxTopColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#e47271");
            DRANOVANBoxPoCColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#00b5fa");
            DRANOVANBoxBotColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#01c853");

        }

        /// <summary>
        /// Sets the same properties as the dark palette, but takes the chart background from
        /// Constants.Colors.ChartBackgroundGrey instead of a hex string.
        /// </summary>
        private void GetLightTheme ()
        {
            BullColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#619d70");
            BarUpColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#619d70");
            BearColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#b35e61");
            BarDownColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#b35e61");
            // The one color taken from a shared constant rather than parsed here.
            BackgroundColor = Constants.Colors.ChartBackgroundGrey;
            ForeColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#333333");
            GridColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#ffffff");
            LineColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#4e73ae");
            YAxisBackgroundColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#eaeaf2");
            InfoPanelBackground = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#D5D5DC");
            ScrollerAreaBackground =  (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#D5D5DC");
            ScrollerBackground = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#eaeaf2");
            ScrollerAreaActiveBackground = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#C0C0C7");
            // From LTForce through EMA200 the strings match the dark palette, so changing an
            // indicator color in one palette leaves the other unchanged.
            LTForceColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#ff00ff");
            ATRColor =(System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#ffffff");
            MA5Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#ffff21");
            MA20Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#2121ff");
            MA50Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#ffd3d3");
            MA200Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#1cd8d8");
            EMA5Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#ffff91");
            EMA20Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#9191ff");
            EMA50Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#ffd9d9");
            EMA200Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#9cd8d8");
            // Unlike the dark palette, the light palette's profile colors do not reuse the bull
            // and bear strings.
            DRANOVANBoxTopColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#bc1b09");
            DRANOVANBoxPoCColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#0981bc");
            DRANOVANBoxBotColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#09bc8a");

        }
    }
}
