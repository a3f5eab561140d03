/*
 * Shows or hides a grid row or column from a bool binding. True yields an absolute GridLength of
 * the size given as ConverterParameter, and false yields zero. Only GridLength targets with bool
 * values are accepted, and anything else throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace PelraRio.Forms.Converters
{
    public class ConditionalSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(GridLength))
                throw new NotImplementedException("Can only convert to double");

            if (parameter == null)
                throw new ArgumentException("ConverterParamer is required and is expected to be <number>:<number>");

            // Example: parameter "48" with true gives a 48-unit length. The string is parsed with
            // the current thread culture, not the culture argument.
            var length = Double.Parse((string)parameter);

            if (value is bool boolValue)
            {
                return boolValue ? new GridLength(length, GridUnitType.Absolute) : new GridLength(0, GridUnitType.Absolute);
            }
            else
                throw new ArgumentException("Can only convert from bool");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
