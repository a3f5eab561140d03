/*
 * A rod action holding only a name and sync fields, keyed by long.
 */
namespace JalvoTro.Web.Api.Models.Gear.LegacyWeb
{
    public class RodActionModel : BaseModelWithName<long>
    {
    }
}
