/*
 * A single key-value attribute of a gear item, both sides as strings.
 */
namespace JalvoTro.Web.Api.Models.Gear
{
    public class GearPropertyModel
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
