/*
 * A line gear entry adding an optional line type id.
 */
namespace JalvoTro.Web.Api.Models.Gear.LegacyWeb
{
    public class LineModel : GearModel
    {
        public int? TypeId { get; set; }
    }
}
