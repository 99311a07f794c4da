/*
 * A WPF value converter that builds a short label from a PeriodInfo: a "TOP" or "BOT" prefix from
 * the position, the bar count, and an up or down arrow from the previous trend. It returns an
 * empty label for the "null" and "exit" positions and on any exception, including a null or
 * non-PeriodInfo value.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using log4net;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Data.Main;
using DRANOVAN.Scanner.Elements.Code.Helpers;

namespace DRANOVAN.Scanner.Elements.Code.Converters
{
    public class BarsInfoConverter : IValueConverter
    {
        private static readonly ILog log = LogHelper.GetLogger();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var periodInfo = value as PeriodInfo;

                // A value that is not a PeriodInfo makes periodInfo null, so this line throws and
                // the catch returns an empty string.
                var pos = periodInfo.Position.ToLower();
                var bars = string.Empty;

                // A null Bars leaves the count empty, so a label can be just "TOP " or an arrow
                // alone.
                if (periodInfo.Bars != null)
                    bars = periodInfo.Bars.ToString();

                // "top" is tested before "bot", so a position containing both is labelled TOP.
                if (pos.Contains("top"))
                {
                    // The arrow is shown only when the box value agrees with the position.
                    // PreviousTrend 1 gives ▲, -1 gives ▼, and any other value gives no arrow.
                    // Example: Bars 3, Top, trend 1 gives "TOP 3 ▲".
                    if (periodInfo.BoxValue == BoxValues.Top)
                    {
                        if (periodInfo.PreviousTrend == 1)
                            return string.Format("TOP {0} ▲", bars);
                        else if (periodInfo.PreviousTrend == -1)
                            return string.Format("TOP {0} ▼", bars);
                    }

                    return string.Format("TOP {0}", bars);
                }
                else if (pos.Contains("bot"))
                {
                    if (periodInfo.BoxValue == BoxValues.Bottom)
                    {
                        if (periodInfo.PreviousTrend == 1)
                            return string.Format("BOT {0} ▲", bars);
                        else if (periodInfo.PreviousTrend == -1)
                            return string.Format("BOT {0} ▼", bars);
                    }

                    return string.Format("BOT {0}", bars);
                }

                // Exact matches on the lowercased position; these hide the label entirely.
                if (pos.Equals("null") || pos.Equals("exit"))
                {
                    return string.Empty;
                }

                // Neutral and NewInside boxes get the arrow without a prefix; every other box
                // value returns the bare count.
                if (periodInfo.BoxValue == BoxValues.Neutral || periodInfo.BoxValue == BoxValues.NewInside)
                {
                    if (periodInfo.PreviousTrend == 1)
                        return string.Format("{0} ▲", bars);
                    else if (periodInfo.PreviousTrend == -1)
                        return string.Format("{0} ▼", bars);
                }

                return bars;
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
