/*
 * Adds a display name to the syncable base model with long ids, for gear entities.
 */
namespace JalvoTro.Web.Api.Models.Gear
{
    public class BaseGearModelWithName : BaseModelSupportsSync<long>
    {
        public string Name { get; set; }
    }
}
