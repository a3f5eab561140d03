using JalvoTro.Shared.Enums;
using SQLite;

namespace PelraRio.LocalStorage.Models.Trips
{
    /// <summary>
    /// Local SQLite row for a trip; times are kept twice, as a tick count and as a string form, and
    /// both should be written together.
    /// </summary>
    [Table("Trips")]
    public class Trip : BaseSupportsFullSync<long>, ITripForLogbook
    {
        // default/empty constructor needed for sqlite
        public Trip() { }

        public string? Name { get; set; }

        public decimal? Longitude { get; set; }

        public decimal? Latitude { get; set; }

        public string? PhotoFileName { get; set; }

        /// <summary>
        /// Tick value of the start; TripStartDto holds the same instant as text.
        /// </summary>
        public long TripStart { get; set; }

        public string TripStartDto { get; set; }

        /// <summary>
        /// Null while the trip has not ended.
        /// </summary>
        public long? TripEnd { get; set; }

        public string TripEndDto { get; set; }

        // Active time in Ticks (a tick = 1/10,000th of a millisecond)
        public long? ActiveTime { get; set; }

        public double? Distance { get; set; }

        public string Notes { get; set; }

        public string OwnerId { get; set; }

        public string Platform { get; set; }

        public string DeviceModel { get; set; }

        public string OSVersion { get; set; }

        public string Carrier { get; set; }

        public string AppVersion { get; set; }

        public Permissions Permissions { get; set; }

        public string WaterSourceName { get; set; }

        public bool? IsFullySynced { get; set; }

        public bool? LocationAlwaysAllowed { get; set; }

        /// <summary>
        /// Helper to determine whether trip catch, cast, method, path, or time tracking items are currently stuck
        /// </summary>
        public bool? HasStuckItems { get; set; }

        /// <summary>
        /// Server-generated ID used to share trip details with anglers who do not have an account.
        /// </summary>
        public string? PermaLinkId { get; set; }

        public bool? CreatedByZaldevanVision { get; set; }

        public int? TripMode { get; set; }

        /// <summary>
        /// This is used when someone is manually adding an offline trip that they fished, and they do not have
        /// a specific body of water selected
        /// </summary>
        public string? CustomBodyOfWater { get; set; }

        /// <summary>
        /// BodyOfWaterId
        /// </summary>
        public int? BodyOfWaterId { get; set; }

        /// <summary>
        /// Used for logging only; shows the name and last update string.
        /// </summary>
        public override string ToString()
        {
            return "Trip | " + Name + " | " + LastUpdatedDto;
        }
    }
}
