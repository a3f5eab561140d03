/*
 * A named lure type, keyed by int, with a required lure category id.
 */
namespace JalvoTro.Web.Api.Models.Gear.LegacyWeb
{
    public class LureTypeModel : BaseModelWithName<int>
    {
        public int CategoryId { get; set; }
    }
}
