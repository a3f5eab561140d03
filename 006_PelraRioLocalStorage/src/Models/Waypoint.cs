/*
 * Map point stored in Waypoints with full two-way sync. It carries type, position, time, photo,
 * notes, owner and links to a trip, weather record and gear snapshot, and it also serves as a
 * shared drawing waypoint.
 */
using JalvoTro.Shared;

using SQLite;

namespace PelraRio.LocalStorage.Models
{
    [Table("Waypoints")]
    public class Waypoint : BaseSupportsFullSync<long>, IWaypointForDrawing
    {
        [Indexed(Name = "idx_waypoints_tripId")]
        public int? TripId { get; set; }

        public int? WeatherConditionId { get; set; }

        /// <summary>
        /// Kept in the column WaypointTypeId; sqlite-net writes enum values as integers by default.
        /// </summary>
        [Column("WaypointTypeId")]
        public WaypointType WaypointType { get; set; }

        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
        public long Timestamp { get; set; }

        public string TimestampDto { get; set; }

        public string PhotoFileName { get; set; }
        public string Notes { get; set; }
        public string PermaLinkId { get; set; }
        public string OwnerId { get; set; }

        [Indexed(Name = "idx_waypoints_pinned")]
        public bool Pinned { get; set; }

        [Indexed(Name = "idx_waypoints_deleted")]
        public new long? Deleted { get => base.Deleted; set => base.Deleted = value; }

        public int? WaypointSource { get; set; }

        public string SourceDeviceId { get; set; }

        public int? UserGearSnapshotId { get; set; }

        public override string ToString()
        {
            return $"{nameof(Waypoint)} | {WaypointType}, LastUpdate: {LastUpdatedDto}";
        }
    }
}
