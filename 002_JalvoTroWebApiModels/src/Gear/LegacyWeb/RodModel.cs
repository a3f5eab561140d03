/*
 * A rod gear entry with a required type id, a model number, optional power, action, device type
 * and length in inches, and a shop link.
 */
namespace JalvoTro.Web.Api.Models.Gear.LegacyWeb
{
    public class RodModel : GearModel
    {
        public int TypeId { get; set; }

        public string ModelNumber { get; set; }

        public int? PowerId { get; set; }

        public int? ActionId { get; set; }

        public int? ConnectedDeviceTypeId { get; set; }

        public int? LengthInches { get; set; }

        public string ShopUrl { get; set; }
    }
}
