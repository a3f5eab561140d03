/*
 * A lure category with only a name and sync fields, keyed by int.
 */
namespace JalvoTro.Web.Api.Models.Gear.LegacyWeb
{
    public class LureCategoryModel : BaseModelWithName<int>
    {
    }
}
