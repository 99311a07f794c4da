/*
 * A WPF value converter that shows a double score, clamping the display to "<-100" or ">100"
 * outside -100 to 100 and showing "-" for any non-double value.
 */
using System;
using System.Windows.Data;
using log4net;
using DRANOVAN.Scanner.Elements.Code.Helpers;

namespace DRANOVAN.Scanner.Elements.Code.Converters
{
    public class QScoreConverter : IValueConverter
    {
        private static readonly ILog log = LogHelper.GetLogger();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Only a boxed double matches; null, int or other types go to the "-" branch.
                if (value is double val)
                {
                    if (val < -100)
                        return "<-100";

                    if (val > 100)
                        return ">100";

                    // Values from -100 to 100, bounds included, print as-is using the current
                    // thread culture, not the culture argument.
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

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
