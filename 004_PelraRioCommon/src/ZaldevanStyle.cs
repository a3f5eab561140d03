/*
 * Defines shared colors as mutable static fields: brand colors by RGB value, then theme roles that
 * reuse them.
 */
using System.Drawing;

namespace PelraRio.Common
{
    public static class ZaldevanStyle
    {
        // Brand Colors
        public static Color WhiteSmokeColor = Color.FromArgb(249, 249, 249);
        /// <summary>
        /// FromArgb with three arguments gives a fully opaque color.
        /// </summary>
        public static Color WhiteColor = Color.FromArgb(255, 255, 255);
        public static Color LightGrayColor = Color.FromArgb(237, 237, 237);
        public static Color DimGrayColor = Color.FromArgb(103, 103, 103);
        public static Color DarkGrayColor = Color.FromArgb(50, 50, 50);
        public static Color ZaldevanYellowColor = Color.FromArgb(249, 182, 22);
        public static Color ZaldevanPaleYellowColor = Color.FromArgb(250, 212, 125);
        public static Color ZaldevanBlueColor = Color.FromArgb(82, 134, 237);
        public static Color ZaldevanBrightBlueColor = Color.FromArgb(39, 170, 225);
        public static Color ZaldevanGreenColor = Color.FromArgb(16, 187, 61);
        public static Color ZaldevanRedColor = Color.FromArgb(236, 21, 55);


        // Themes
        public static Color ZaldevanDarkTextColor = DarkGrayColor;
        /// <summary>
        /// Theme fields copy the brand colors' values at class initialization. Color is a struct
        /// and static initializers run in textual order, so brand fields must stay above, and later
        /// reassigning a brand field leaves these fields unchanged.
        /// </summary>
        public static Color ZaldevanLightTextColor = DimGrayColor;
        public static Color ButtonTextColor = Color.Black;
        public static Color DisabledButtonTextColor = LightGrayColor;
        public static Color CollectionViewBackground = WhiteSmokeColor;
    }
}
