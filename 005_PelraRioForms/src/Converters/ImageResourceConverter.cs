/*
 * Loads an image from an embedded resource named by the bound string, and binding back is not
 * supported.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace PelraRio.Forms.Converters
{
    public class ImageResourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var imageName = value as string;
            // Null or non-string values give a null source, so no resource lookup is attempted.
            if (imageName == null)
                return null;

            var result = ImageSource.FromResource(imageName);

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
