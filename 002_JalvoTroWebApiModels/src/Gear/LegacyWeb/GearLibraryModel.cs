/*
 * Older gear catalogue payload that ships every lookup table and gear list as separate arrays:
 * baits, flies, lures, lines, rods and reels with their types, categories, powers and actions,
 * plus colors, manufacturers, manufacturer colors, vessels and connected device types.
 */
namespace JalvoTro.Web.Api.Models.Gear.LegacyWeb
{
    public class GearLibraryModel
    {
        public BaitTypeModel[] BaitTypes { get; set; }

        public ColorModel[] Colors { get; set; }

        public BaitCategoryModel[] BaitCategories { get; set; }

        public BaitModel[] Baits { get; set; }

        public FlyModel[] Flies { get; set; }

        public FlyCategoryModel[] FlyCategories { get; set; }

        public LureTypeModel[] LureTypes { get; set; }
        
        public LureModel[] Lures { get; set; }

        public LureCategoryModel[] LureCategories { get; set; }

        public LineTypeModel[] LineTypes { get; set; }

        public LineModel[] Lines { get; set; }

        public RodPowerModel[] RodPowers { get; set; }

        public RodActionModel[] RodActions { get; set; }

        public RodTypeModel[] RodTypes { get; set; }

        public RodModel[] Rods { get; set; }

        public ReelTypeModel[] ReelTypes { get; set; }

        public ReelModel[] Reels { get; set; }

        /// <summary>
        /// Uses the original ManufacturerColorModel, not the V2 shape returned by the legacy
        /// InitialKayakModel.
        /// </summary>
        public ManufacturerColorModel[] ManufacturerColors { get; set; }

        public ManufacturerModel[] Manufacturers { get; set; }

        public VesselModel[] Vessels { get; set; }

        public ConnectedDeviceTypeModel[] ConnectedDeviceTypes { get; set; }
    }
}
