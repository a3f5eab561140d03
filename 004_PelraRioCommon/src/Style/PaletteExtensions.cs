/*
 * Helpers for text palettes: choose the normal or inverted text colour for a background, and
 * compute a colour's luma.
 */
using System;
using System.Drawing;

namespace PelraRio.Common.Style
{
    public static class PaletteExtensions
    {
        public static Color AdjustedColorForBackground(this ITextColorPalette textColorPalette, Color backgroundColor) =>
            textColorPalette.ShouldUseInvertedColorForBackground(backgroundColor)
                ? textColorPalette.InvertedColor
                : textColorPalette.Color;

        /// <summary>
        /// The weights 0.299, 0.587 and 0.114 give a result from 0 to 255; alpha is ignored.
        /// </summary>
        public static double LumaValue(this Color color) =>
            Convert.ToByte(color.R) * 0.299 +
            Convert.ToByte(color.G) * 0.587 +
            Convert.ToByte(color.B) * 0.114;
    }
}
