/*
 * A WPF value converter that joins a list of strings into one line separated by "; ". It returns
 * an empty string for an empty list and, through the catch, for a null or non-list value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using log4net;
using DRANOVAN.Scanner.Elements.Code.Helpers;

namespace DRANOVAN.Scanner.Elements.Code.Converters
{
    public class ExchangeInfoConverter : IValueConverter
    {
        private static readonly ILog log = LogHelper.GetLogger();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var strLst = value as List<string>;
                var returnVal = string.Empty;

                foreach (var listItem in strLst)
                {
                    returnVal += listItem + "; ";
                }

                // Strips the trailing "; " left by the loop: ["A","B"] builds "A; B; " and ends as
                // "A; B". TrimEnd(';') also removes any semicolons the last item itself ends with.
                returnVal = returnVal.TrimEnd().TrimEnd(';');

                return returnVal;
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
}
