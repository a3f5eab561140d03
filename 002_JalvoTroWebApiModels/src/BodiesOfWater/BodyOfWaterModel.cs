/*
 * A named body of water with a location and an image, keyed by a long id through the sync-capable
 * base. Distance is nullable and may be missing.
 */
namespace JalvoTro.Web.Api.Models.BodiesOfWater
{
    public class BodyOfWaterModel : BaseModelSupportsSync<long>
    {
        public string Name { get; set; }

        public Location Location { get; set; }

        public double? Distance { get; set; }

        public string ImageUrl { get; set; }
    }
}
