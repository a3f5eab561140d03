/*
 * Holds two one-way binding converters. ColorToStringConverter, for MvvmCross, turns a
 * System.Drawing.Color into a "#RRGGBB" string. ScaleConverter, for Xamarin.Forms, multiplies a
 * double by a factor given as the converter parameter. ConvertBack throws in both.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace PelraRio.Common.ValueConverters
{
    public class ColorToStringConverter : MvvmCross.Converters.IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return null;

            if (value is System.Drawing.Color color)
            {
                // Alpha is dropped. For example (86, 142, 254) gives "#568EFE" whatever the
                // color's transparency is.
                return $"#{color.R:X2}{color.G:X2}{color.B:X2}";
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotImplementedException();
    }
    
    public class ScaleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The target type is checked before the value, so a bad target fails even when the
            // value is valid.
            if (targetType != typeof(double))
            {
                throw new NotImplementedException("Can only convert to double");
            }

            if (parameter == null)
            {
                throw new ArgumentException("ConverterParamer is required and will be parsed as a double");
            }

            // The parameter must be a string, or the cast throws. It is parsed with the current
            // culture, not the culture argument. Example: parameter "0.5" and value 40.0 give
            // 20.0.
            var scale = double.Parse((string) parameter);

            if (value is double d)
            {
                return scale * d;
            }

            // Only a boxed double gets through here; an int or float value throws even though it
            // could be scaled.
            throw new ArgumentException("Can only convert from double");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotImplementedException();
    }
}
