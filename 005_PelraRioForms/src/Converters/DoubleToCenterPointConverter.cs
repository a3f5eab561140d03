/*
 * Maps one double from a binding to a Point with that value on both axes, so 0.5 becomes (0.5,
 * 0.5).
 */
using System;
using Xamarin.Forms;
using Point = Xamarin.Forms.Point;

namespace PelraRio.Forms.Converters
{
    public class DoubleToCenterPointConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is double d)
            {
                return new Point(d, d);
            }
            // Any non-double value falls back to (0, 0), including null or a boxed int, since the
            // pattern matches only boxed doubles.
            return new Point();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
