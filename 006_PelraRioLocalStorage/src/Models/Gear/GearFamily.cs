using JalvoTro.Shared;
using SQLite;

namespace PelraRio.LocalStorage.Models.Gear
{
    /// <summary>
    /// Product line grouping gear items; BrandId and GearCategoryId can be null.
    /// </summary>
    [Table("GearFamilies")]
    public class GearFamily : BaseSupportsSyncDown
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public decimal? Price { get; set; }
        /// <summary>
        /// Ticks, non-nullable here, unlike GearItem.Discontinued.
        /// </summary>
        public long Discontinued { get; set; }
        public string DiscontinuedDto { get; set; }
        public string ImageUrl { get; set; }
        public string ShopUrl { get; set; }
        public int? BrandId { get; set; }
        public int GearTypeId { get; set; }
        public int? GearCategoryId { get; set; }
        
        // This groups all gear families into a single group. 
        // Currently used by Nautis 3 and Nautis 7
        public ConnectedDeviceTypeEnum? ConnectedDeviceType { get; set; }
    }
}
