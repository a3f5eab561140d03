/*
 * A reel gear entry with an optional reel type id and a shop link.
 */
namespace JalvoTro.Web.Api.Models.Gear.LegacyWeb
{
    public class ReelModel : GearModel
    {
        public int? TypeId { get; set; }

        public string ShopUrl { get; set; }
    }
}
