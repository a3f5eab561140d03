/*
 * A gear brand with a featured flag, an image link, square and wide logo links, a wide-on-white
 * image link, and color strings for brand and badge backgrounds and foregrounds.
 */
namespace JalvoTro.Web.Api.Models.Gear
{
    public class BrandModel : BaseGearModelWithName
    {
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
