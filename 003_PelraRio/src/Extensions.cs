using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Color = System.Drawing.Color;

namespace PelraRio
{
    /// <summary>
    /// Small helpers the app uses on collections and colour strings.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Like ToArray, but a null sequence gives an empty array instead of throwing.
        /// </summary>
        public static T[] SafeToArray<T>(this IEnumerable<T> source)
        {
            return source?.ToArray() ?? new T[0];
        }

        /// <summary>
        /// string.Contains with a comparison rule, as the app's Xamarin runtime has it and
        /// netstandard2.0 lacks it.
        /// </summary>
        public static bool Contains(this string value, string part, StringComparison comparison)
        {
            return value.IndexOf(part, comparison) >= 0;
        }

        /// <summary>
        /// Reads a hex colour, "#RRGGBB" (opaque) or "#AARRGGBB"; the '#' may be left out.
        /// </summary>
        public static Color ToColor(this string hex)
        {
            var digits = hex.Trim().TrimStart('#');
            var value = uint.Parse(digits, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            if (digits.Length == 6)
                value |= 0xFF000000;
            return Color.FromArgb(unchecked((int)value));
        }
    }
}
