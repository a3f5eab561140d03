/*
 * A bait gear entry adding an optional bait type id to the shared gear fields.
 */
namespace JalvoTro.Web.Api.Models.Gear.LegacyWeb
{
    public class BaitModel : GearModel
    {
        public int? TypeId { get; set; }
    }
}
