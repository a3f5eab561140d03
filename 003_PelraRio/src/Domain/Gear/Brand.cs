/*
 * Catalog brand record with a name, images, square and wide logos, and brand and badge color
 * pairs. Id and timestamps come from GearBase, and the colors are plain strings whose format is
 * not checked here.
 */
namespace PelraRio.Domain.Gear
{
    public class Brand : GearBase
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
