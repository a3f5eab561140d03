/*
 * A named bait type, keyed by int, optionally linked to a bait category.
 */
namespace JalvoTro.Web.Api.Models.Gear.LegacyWeb
{
    public class BaitTypeModel : BaseModelWithName<int>
    {
        public int? CategoryId { get; set; }
    }
}
