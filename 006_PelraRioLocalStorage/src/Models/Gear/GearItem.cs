/*
 * GearItems row for one item under GearFamilyId. It holds a UPC, colour name, swatch and image
 * URLs, an optional price and optional discontinued stamps.
 */
using SQLite;

namespace PelraRio.LocalStorage.Models.Gear
{
    [Table("GearItems")]
    public class GearItem : BaseSupportsSyncDown
    {
        public string Upc { get; set; }
        public string ColorName { get; set; }
        public string SwatchUrl { get; set; }
        public decimal? Price { get; set; }
        public long? Discontinued { get; set; }
        public string DiscontinuedDto { get; set; }
        public string ImageUrl { get; set; }
        public int GearFamilyId { get; set; }
    }
}
