/*
 * A named color with its Hex string, syncable by long id.
 */
namespace JalvoTro.Web.Api.Models.Gear
{
    public class ColorModel : BaseGearModelWithName
    {
        public string Hex { get; set; }
    }
}
