using JalvoTro.Web.Api.Models.Gear;

namespace JalvoTro.Web.Api.Models.UserGear
{
    /// <summary>
    /// A piece of the user's gear: a catalogue family/item plus the user's own notes, picture and properties.
    /// </summary>
    public class UserGearModel : BaseModelSupportsSync<long>
    {
        public string UserId { get; set; }

        public int GearFamilyId { get; set; }

        public int? GearItemId { get; set; }

        public string ImageUrl { get; set; }

        public string Notes { get; set; }

        /// <summary>
        /// Address of the connected device this gear stands for, if any.
        /// </summary>
        public string DeviceId { get; set; }

        public GearPropertyModel[] Properties { get; set; }
    }
}
