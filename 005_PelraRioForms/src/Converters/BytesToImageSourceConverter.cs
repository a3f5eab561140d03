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
                // The stream is created once and captured, so the factory hands out the same
                // stream each time it is called.
                var stream = new MemoryStream(bytes);
                return ImageSource.FromStream(() => stream);
            }

            // Anything that is not a byte array, including null, shows the bundled placeholder
            // file.
            return ImageSource.FromFile("no_image.png");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
