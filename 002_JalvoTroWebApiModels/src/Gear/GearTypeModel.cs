/*
 * A gear type that has only the shared name and sync fields.
 */
namespace JalvoTro.Web.Api.Models.Gear
{
    public class GearTypeModel : BaseGearModelWithName
    {
    }
}
