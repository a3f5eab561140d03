// Stand-in for Xamarin.Essentials (colour converters): reads "#RGB", "#ARGB", "#RRGGBB" or "#AARRGGBB".
using System;
using System.Drawing;
using System.Globalization;

namespace Xamarin.Essentials
{
    public static class ColorConverters
    {
        public static Color FromHex(string hex)
        {
            var digits = (hex ?? throw new ArgumentNullException(nameof(hex))).TrimStart('#');
            if (digits.Length == 3 || digits.Length == 4)
            {
                var expanded = new char[digits.Length * 2];
                for (var i = 0; i < digits.Length; i++)
                    expanded[2 * i] = expanded[2 * i + 1] = digits[i];
                digits = new string(expanded);
            }

            if (digits.Length == 6)
                digits = "FF" + digits;
            // A length other than 3, 4, 6 or 8 digits throws here, unlike Xamarin.Essentials,
            // which returns Color.Empty.
            if (digits.Length != 8)
                throw new ArgumentException($"Not a hex colour: {hex}", nameof(hex));

            return Color.FromArgb(int.Parse(digits, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
        }
    }
}
