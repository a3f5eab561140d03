/*
 * A named rod power, keyed by long, with an extra description string.
 */
namespace JalvoTro.Web.Api.Models.Gear.LegacyWeb
{
    public class RodPowerModel : BaseModelWithName<long>
    {
        public string PowerDescription { get; set; }
    }
}
