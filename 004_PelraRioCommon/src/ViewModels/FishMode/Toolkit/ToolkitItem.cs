/*
 * Holds the display data for one toolkit row: its name, an icon glyph code and font style, the
 * command it runs, and its icon color.
 */
using System.Drawing;
using MvvmCross.Commands;

namespace PelraRio.Common.ViewModels.FishMode.Toolkit
{
    public class ToolkitItem
    {
        public string? Name { get; set; }
        public char FontAwesomeIconCode { get; set; }
        public char FontAwesomeIconCodeMoreArrow = (char)0xf105;
        public IMvxCommand? Command { get; set; }

        public FontTypes FontType { get; set; }

        public Color IconColor { get; private set; }

        /// <summary>
        /// FontType starts as Solid, a null color becomes black, and IconColor can only be set
        /// here.
        /// </summary>
        public ToolkitItem(Color? iconColor = null)
        {
            FontType = FontTypes.Solid;

            this.IconColor = iconColor ?? Color.Black;
        }

        public enum FontTypes
        {
            Solid,
            Brands
        }
    }
}
