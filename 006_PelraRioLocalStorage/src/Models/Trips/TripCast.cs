using SQLite;

namespace PelraRio.LocalStorage.Models.Trips
{
    /// <summary>
    /// A single cast within a trip, linked by TripId.
    /// </summary>
    [Table("TripCasts")]
    public class TripCast : BaseSupportsFullSync<long>
    {
        // default/empty constructor needed for sqlite
        public TripCast() { }

        [Indexed]
        public int TripId { get; set; }

        public decimal Latitude { get; set; }

        public decimal Longitude { get; set; }

        // Method used for this cast. All previous casts/method-entries having the same shared method are grouped together in the logbook view based on this value
        public long? MethodId { get; set; }

        /// <summary>
        /// Tick value of the cast time; TimestampDto is the same instant as text.
        /// </summary>
        public long Timestamp { get; set; }

        public string TimestampDto { get; set; }

        public int? UserGearSnapshotId { get; set; }

        public override string ToString()
        {
            return "TripCast | " + LastUpdatedDto;
        }
    }
}
