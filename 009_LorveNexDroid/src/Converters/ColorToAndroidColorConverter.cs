using System.Globalization;
using MvvmCross.Converters;

namespace PelraRio.Forms.Common.Converters
{
    /// <summary>
    /// A shared colour (System.Drawing) as an Android colour, alpha kept.
    /// </summary>
    public class ColorToAndroidColorConverter : MvxValueConverter<System.Drawing.Color, Android.Graphics.Color>
    {
        protected override Android.Graphics.Color Convert(System.Drawing.Color value, System.Type targetType, object parameter, CultureInfo culture)
            => new Android.Graphics.Color(value.R, value.G, value.B, value.A);
    }
}
