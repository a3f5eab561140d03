/*
 * Bundles the whole gear catalogue, types, categories, items, families, brands and colors, into
 * one payload of arrays.
 */
namespace JalvoTro.Web.Api.Models.Gear
{
    public class GearLibraryModel
    {
        public GearTypeModel[] GearTypes { get; set; }

        public GearCategoryModel[] GearCategories { get; set; }

        public GearItemModel[] GearItems { get; set; }

        public GearFamilyModel[] GearFamilies { get; set; }

        public BrandModel[] Brands { get; set; }

        public ColorModel[] Colors { get; set; }
    }
}
