/*
 * A WPF value converter that picks a background color string for a PeriodInfo from where its price
 * sits against its box. A "new box" position is first reclassified as above or below the box. The
 * price's distance past the top or bottom, as a percent of the box height, then darkens a light
 * green or light red base color. Anything else gets a fixed grey, and any exception gets black.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using log4net;
using DRANOVAN.Scanner.Elements.Code.Data.Main;
using DRANOVAN.Scanner.Elements.Code.Helpers;

namespace DRANOVAN.Scanner.Elements.Code.Converters
{
    public class BackgroundConverter : IValueConverter
    {
        private static readonly ILog log = LogHelper.GetLogger();

        /// <summary>
        /// Returns a color string; inputs that are not PeriodInfo, or positions matching neither
        /// branch, fall through to the grey at the end.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var periodInfo = value as PeriodInfo;

                if (periodInfo != null)
                {
                    var top = periodInfo.Top;
                    var bot = periodInfo.Bottom;
                    // The box height, used below as the denominator for the percent distance.
                    var range = top - bot;

                    // Lowercased so the substring tests ignore case; the "nbAbove"/"nbBelow"
                    // markers assigned below are compared exactly, so their mixed case still
                    // matches.
                    var pos = periodInfo.Position.ToLower();

                    // A new box is classed by price: above Top becomes "nbAbove", below Bottom
                    // becomes "nbBelow", and a price inside the box keeps the original text.
                    if (pos.Contains("new box"))
                    {
                        var price = periodInfo.Price;
                        bot = periodInfo.Price;
                        top = periodInfo.Top;

                        if (bot > top)
                            pos = "nbAbove";
                        else
                        {
                            price = periodInfo.Price;
                            bot = periodInfo.Bottom;

                            if (price < bot)
                                pos = "nbBelow";
                        }
                    }

                    // This branch is tested before the bottom branch, so a position matching both
                    // uses green.
                    if (pos.Contains(".top") || pos.Contains("long") || pos == "nbAbove")
                    {
                        bot = periodInfo.Price;
                        top = periodInfo.Top;
                        // Price minus Top: how far the price sits past the top. Example: Top 110,
                        // Bottom 100, Price 115 gives diff 5, range 10, percent 50.
                        var diff = bot - top;
                        var d = (double) diff;


                        var percentVal = (d/range)*100;
                        var difference = (double) percentVal;

                        var lightness = 0.0;
                        var difColor = 150.0;

                        // Darkening grows linearly with the percent and is capped at -0.3 from 150
                        // percent on; 50 percent gives -0.3*50/150 = -0.1.
                        if (difference >= difColor)
                        {
                            lightness = -0.3;
                        }
                        else
                        {
                            lightness = -0.3*difference/difColor;
                        }

                        var color = Common.ChangeColorBrightness(Constants.Colors.LightGreen, lightness);

                        return color.ToString();
                    }

                    if (pos.Contains(".bot") || pos.Contains("short") || pos == "nbBelow")
                    {
                        bot = periodInfo.Bottom;
                        top = periodInfo.Price;
                        // Mirrors the top branch: Bottom minus Price is how far the price sits
                        // below the bottom.
                        var diff = bot - top;
                        var d = (double) diff;

                        var percentVal = (d/range)*100;
                        var difference = (double) percentVal;

                        var lightness = 0.0;
                        var difColor = 150.0;

                        if (difference >= difColor)
                        {
                            lightness = -0.3;
                        }
                        else
                        {
                            lightness = -0.3*difference/difColor;
                        }

                        var color = Common.ChangeColorBrightness(Constants.Colors.LightRed, lightness);

                        return color.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
                return "#000000";
            }

            // Grey for null input, non-PeriodInfo input, or a position no branch matched.
            return "#6B6B6B";
        }

        /// <summary>
        /// One-way converter; converting back always yields null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
