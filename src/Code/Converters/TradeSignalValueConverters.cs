/*
 * Two one-way WPF value converters for trade signal columns. RRValConverter prints a double and
 * clamps its display to "<0.5" and ">10". TradeSignalTextConverter turns TradeSignals members into
 * readable labels. Both show "-" for input they do not recognise and an empty string if an
 * exception is caught.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using log4net;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Helpers;

namespace DRANOVAN.Scanner.Elements.Code.Converters
{
    public class RRValConverter : IValueConverter
    {
        private static readonly ILog log = LogHelper.GetLogger();

        /// <summary>
        /// Non-double input, including null, gives "-"; values from 0.5 to 10 inclusive print with
        /// the current thread culture. Example: 0.4 gives "&lt;0.5", 12 gives "&gt;10", 2.5 gives
        /// "2.5".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value is double val)
                {
                    if (val < 0.5)
                        return "<0.5";

                    if (val > 10)
                        return ">10";

                    return val.ToString();
                }
                else
                    return "-";
            }
            catch (Exception ex)
            {
                log.Error(ex);
                return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class TradeSignalTextConverter : IValueConverter
    {
        private static readonly ILog log = LogHelper.GetLogger();

        /// <summary>
        /// Six TradeSignals members get labels. Any other member, or a value that is not a
        /// TradeSignals, returns "-" from the line after the switch.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value is TradeSignals val)
                {
                    switch (val)
                    {
                        case TradeSignals.BreakOut:
                            return "Breakout";

                        case TradeSignals.BreakDown:
                            return "Breakdown";

                            case TradeSignals.DownTrendResistance:
                            return "Down-Trend Resistance";

                        case TradeSignals.DownTrendReversals:
                            return "Down-Trend Reversal";

                        case TradeSignals.UpTrendReversals:
                            return "Up-Trend Reversal";

                        case TradeSignals.UpTrendSupport:
                            return "Up-Trend Support";

                    }
                }

                return "-";
            }
            catch (Exception ex)
            {
                log.Error(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// One-way converter; ConvertBack always throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
