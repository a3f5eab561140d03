/*
 * Generic base adding a name to the syncable model, with its type parameter limited to value types
 * such as int or long.
 */
namespace JalvoTro.Web.Api.Models.Gear.LegacyWeb
{
    public class BaseModelWithName<T> : BaseModelSupportsSync<T> where T : struct
    {
        public string Name { get; set; }
    }
}
