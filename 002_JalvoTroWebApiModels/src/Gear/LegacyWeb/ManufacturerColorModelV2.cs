/*
 * The same fields as ManufacturerColorModel without LureId, plus a Upc string, keyed by long.
 */
namespace JalvoTro.Web.Api.Models.Gear.LegacyWeb
{
    public class ManufacturerColorModelV2 : BaseModelWithName<long>
    {
        public string ImageUrl { get; set; }

        public int? PrimaryColorId { get; set; }

        public int? SecondaryColorId { get; set; }

        public long? ManufacturerId { get; set; }

        public string Upc { get; set; }
    }
}
