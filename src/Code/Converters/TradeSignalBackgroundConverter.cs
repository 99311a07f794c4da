/*
 * A WPF value converter that maps a TradeSides value to a background color string. Both long sides
 * share one color and both short sides share another. Other values and non-TradeSides input get a
 * fixed grey, and an exception gets black, matching the fallbacks in BackgroundConverter.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using log4net;
using DRANOVAN.Scanner.Elements.Code.Data.Enums;
using DRANOVAN.Scanner.Elements.Code.Helpers;

namespace DRANOVAN.Scanner.Elements.Code.Converters
{
    public class TradeSignalBackgroundConverter : IValueConverter
    {
        private static readonly ILog log = LogHelper.GetLogger();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value is TradeSides val)
                {
                    // Enum members not listed here fall out of the switch to the grey default.
                    switch (val)
                    {
                        case TradeSides.DLong:
                            return "#00c951";

                        case TradeSides.DShort:
                            return "#b77172";

                        case TradeSides.WLong:
                            return "#00c951";

                        case TradeSides.WShort:
                            return "#b77172";
                    }
                }
            } catch (Exception ex)
            {
                log.Error(ex);
                return "#000000";
            }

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
