/*
 * A named gear category tied to its gear type through GearTypeId.
 */
namespace JalvoTro.Web.Api.Models.Gear
{
    public class GearCategoryModel : BaseGearModelWithName
    {
        public long GearTypeId { get; set; }
    }
}
