/*
 * A fly gear entry adding an optional fly category id to the shared gear fields.
 */
namespace JalvoTro.Web.Api.Models.Gear.LegacyWeb
{
    public class FlyModel : GearModel
    {
        public int? CategoryId { get; set; }
    }
}
