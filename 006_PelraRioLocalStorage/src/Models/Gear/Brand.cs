/*
 * Brands table row for sqlite-net: a name, a featured flag, image and logo URLs, and colour
 * strings for brand and badge backgrounds and foregrounds. Other columns come from
 * BaseSupportsSyncDown.
 */
using SQLite;

namespace PelraRio.LocalStorage.Models.Gear
{
    [Table("Brands")]
    public class Brand : BaseSupportsSyncDown
    {
        public string Name { get; set; }
        public string ImageUrl { get; set; }
        public bool Featured { get; set; }
        public string LogoUrlSquare { get; set; }
        public string LogoUrlWide { get; set; }
        public string WideImageOnWhiteUrl { get; set; }
        public string BrandBackgroundColor { get; set; }
        public string BrandForegroundColor { get; set; }
        public string BadgeBackgroundColor { get; set; }
        public string BadgeForegroundColor { get; set; }
    }
}
