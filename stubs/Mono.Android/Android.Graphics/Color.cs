// Stand-in for Android.Graphics.Color (Mono.Android): an ARGB colour value. Plain arithmetic on the four
// channels, as the code reads and mixes them.
using System;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;

        public Color (int argb)
        {
            this.argb = argb;
        }

        public Color (byte r, byte g, byte b)
            : this (r, g, b, (byte) 255)
        {
        }

        public Color (byte r, byte g, byte b, byte a)
        {
            argb = (a << 24) | (r << 16) | (g << 8) | b;
        }

        public Color (int r, int g, int b)
            : this ((byte) r, (byte) g, (byte) b)
        {
        }

        public Color (int r, int g, int b, int a)
            : this ((byte) r, (byte) g, (byte) b, (byte) a)
        {
        }

        public byte A => (byte) (argb >> 24);
        public byte R => (byte) (argb >> 16);
        public byte G => (byte) (argb >> 8);
        public byte B => (byte) argb;

        internal int ToArgb () => argb;

        public static Color Transparent => new Color (0);
        public static Color Black => new Color (unchecked ((int) 0xFF000000));
        public static Color White => new Color (unchecked ((int) 0xFFFFFFFF));
        public static Color Red => new Color (unchecked ((int) 0xFFFF0000));
        public static Color Green => new Color (unchecked ((int) 0xFF00FF00));
        public static Color Blue => new Color (unchecked ((int) 0xFF0000FF));
        public static Color Gray => new Color (unchecked ((int) 0xFF888888));
        public static Color DarkGray => new Color (unchecked ((int) 0xFF444444));
        public static int GetRedComponent (int color) => (color >> 16) & 0xFF;
        public static int GetGreenComponent (int color) => (color >> 8) & 0xFF;
        public static int GetBlueComponent (int color) => color & 0xFF;

        public static Color Argb (int alpha, int red, int green, int blue) => new Color ((alpha << 24) | ((red & 0xFF) << 16) | ((green & 0xFF) << 8) | (blue & 0xFF));
        public static Color Rgb (int red, int green, int blue) => Argb (255, red, green, blue);

        /// <summary>Reads "#RRGGBB" or "#AARRGGBB"; other text is refused, as Android refuses it.</summary>
        public static Color ParseColor (string colorString)
        {
            // Colour names that Android accepts, such as "red" or "gray", throw here. A '#' string
            // with a non-hex digit throws FormatException from Convert rather than
            // ArgumentException.
            if (colorString == null || colorString.Length < 7 || colorString[0] != '#' || (colorString.Length != 7 && colorString.Length != 9))
                throw new ArgumentException ("Unknown color");
            var value = Convert.ToUInt32 (colorString.Substring (1), 16);
            if (colorString.Length == 7)
                value |= 0xFF000000;
            return new Color (unchecked ((int) value));
        }

        public static implicit operator int (Color color) => color.argb;

        public override bool Equals (object obj) => obj is Color c && c.argb == argb;

        public override int GetHashCode () => argb;

        public static bool operator == (Color a, Color b) => a.argb == b.argb;

        public static bool operator != (Color a, Color b) => a.argb != b.argb;
    }
}
