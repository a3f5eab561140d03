/*
 * Turns a byte array from a binding into an image source that reads from memory. Any other value,
 * including null, shows the bundled placeholder image instead, and converting back is not
 * supported.
 */
using System;
using System.Globalization;
using System.IO;
using Xamarin.Forms;

namespace PelraRio.Forms.Converters
{
    public class BytesToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value is byte[] bytes)
            {
                // The factory creates a new stream over the bytes each time it is called.
                return ImageSource.FromStream(() => new MemoryStream(bytes));
            }

            // Fallback for null or non-byte-array input; the file name is resolved by the
            // platform's own image lookup.
            return ImageSource.FromFile("no_image.png");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
