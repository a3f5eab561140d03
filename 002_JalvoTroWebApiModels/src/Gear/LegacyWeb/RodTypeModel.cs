/*
 * A rod type holding only a name and sync fields, keyed by int.
 */
namespace JalvoTro.Web.Api.Models.Gear.LegacyWeb
{
    public class RodTypeModel : BaseModelWithName<int>
    {
    }
}
