using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models.Trip
{
    /// <summary>
    /// Payload for creating a trip; it carries device and app details that clients cannot later
    /// edit.
    /// </summary>
    public class TripModelForCreate : TripModelBase
    {
        [Editable(false)]
        public string Platform { get; set; }

        [Editable(false)]
        public string OSVersion { get; set; }

        [Editable(false)]
        public string Carrier { get; set; }

        [Editable(false)]
        public string AppVersion { get; set; }

        [Editable(false)]
        public string DeviceModel { get; set; }

        [Editable(false)]
        public string Permalink { get; set; }

        // See description on the corresponding property in TripModel class
        // for the reasoning behind these properties.
        public long? BodyOfWaterId { get; set; }
        /// <summary>
        /// Same meaning as the TripModel property; this class does not inherit from TripModel, so
        /// both are declared again here.
        /// </summary>
        public string CustomBodyOfWater { get; set; }
    }
}
