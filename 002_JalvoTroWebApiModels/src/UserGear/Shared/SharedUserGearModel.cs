using JalvoTro.Shared.Enums;

namespace JalvoTro.Web.Api.Models.UserGear.Shared
{
    /// <summary>
    /// User gear opened from a share link, with the owner's statistics for it. UserGear is set for
    /// single gear, UserRig for a rig (sent as SharedUserRigModel).
    /// </summary>
    public class SharedUserGearModel
    {
        public GearType GearType { get; set; }

        public UserGearModel UserGear { get; set; }

        public UserRigModel UserRig { get; set; }

        public UserGearStatisticsModel Statistics { get; set; }
    }

    /// <summary>
    /// A shared rig together with the rod, reel and line it is made of; any part may be null.
    /// </summary>
    public class SharedUserRigModel : SharedUserGearModel
    {
        public UserGearModel UserRod { get; set; }

        public UserGearModel UserReel { get; set; }

        public UserGearModel UserLine { get; set; }
    }
}
