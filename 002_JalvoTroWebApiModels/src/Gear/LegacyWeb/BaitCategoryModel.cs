/*
 * A bait category holding only a name and the sync fields, keyed by int.
 */
namespace JalvoTro.Web.Api.Models.Gear.LegacyWeb
{
    public class BaitCategoryModel : BaseModelWithName<int>
    {
    }
}
