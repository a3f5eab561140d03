/*
 * Rig built from optional user line, reel and rod ids, stored in UserRigs with full two-way sync.
 * UserRigRepository finds rigs through these ids.
 */
namespace PelraRio.LocalStorage.Models.UserGear
{
    using SQLite;
    
    [Table("UserRigs")]
    public class UserRig : BaseSupportsFullSync<long>
    {
        public string UserId { get; set; }

        public int? UserLineId { get; set; }

        public int? UserReelId { get; set; }
        public int? UserRodId { get; set; }

        public string Name { get; set; }
        public string Notes { get; set; }
        public string ImageUrl { get; set; }

        public string CreatedDto { get; set; }

        public override string ToString()
        {
            // Shows only the last-update text, not the rig's name or parts.
            return "UserRig | LastUpdate: "+LastUpdatedDto;
        }
    }
}
