/*
 * Fills a format string, fixed at construction, with the bound value's ToString() as argument {0}.
 * A null value becomes an empty string; for example "{0} lbs" with 5 gives "5 lbs". The culture
 * and parameter arguments are ignored.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace PelraRio.Common.ValueConverters
{
    public class StringFormatterConverter : IMvxValueConverter
    {
        private readonly string _formatString;
        public StringFormatterConverter(string formatString) => _formatString = formatString;
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            string.Format(_formatString, value?.ToString() ?? string.Empty);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotImplementedException();
    }
}
