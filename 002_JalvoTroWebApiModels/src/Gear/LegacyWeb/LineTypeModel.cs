/*
 * A line type with only a name and sync fields, keyed by int.
 */
namespace JalvoTro.Web.Api.Models.Gear.LegacyWeb
{
    public class LineTypeModel : BaseModelWithName<int>
    {
    }
}
