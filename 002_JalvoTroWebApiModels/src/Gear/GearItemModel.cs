/*
 * One concrete item within a gear family: optional price, color name, primary and secondary
 * colors, key-value properties, UPC, image and optional discontinued time.
 */
using System;

namespace JalvoTro.Web.Api.Models.Gear
{
    public class GearItemModel : BaseModelSupportsSync<long>
    {
        public decimal? Price { get; set; }

        public string ColorName { get; set; }

        public ColorModel PrimaryColor { get; set; }

        public ColorModel SecondaryColor { get; set; }

        /// <summary>
        /// Starts as an empty array rather than null, so it can be enumerated unless someone
        /// assigns null.
        /// </summary>
        public GearPropertyModel[] Properties { get; set; } = new GearPropertyModel[0];

        public string UPC { get; set; }

        public string ImageUrl { get; set; }

        public int GearFamilyId { get; set; }

        public DateTimeOffset? Discontinued { get; set; }
    }
}
