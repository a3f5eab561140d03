/*
 * Gear item a user owns, synced both ways, belonging to one gear family and optionally to a
 * specific item in it.
 */
namespace PelraRio.LocalStorage.Models.UserGear
{
    public class UserGear : BaseSupportsFullSync<long>
    {
        // User identity
        public string UserId { get; set; }

        // Gear families
        public int GearFamilyId { get; set; }

        // Optional specific member of gear family
        public int? GearItemId { get; set; }

        public string ImageUrl { get; set; }
        public string Notes { get; set; }

        public long Created { get; set; }

        public string CreatedDto { get; set; }

        /// <summary>
        /// UserGearRepository.GetByDeviceId compares this to an upper-cased input, so lower-case
        /// values here are never found.
        /// </summary>
        public string DeviceId { get; set; }
    }
}
