/*
 * Gear families, their items and brands for kayaks grouped in one payload.
 */
namespace JalvoTro.Web.Api.Models.Gear
{
    public class InitialKayakModel
    {
        public GearFamilyModel[] GearFamilies { get; set; }
        public GearItemModel[] GearItems { get; set; }
        public BrandModel[] Brands { get; set; }
    }
}
