/*
 * TripPathPoints row for one timestamped, typed point on a trip's path. TripId and Deleted each
 * have a named index.
 */
using PelraRio.Domain;
using SQLite;

namespace PelraRio.LocalStorage.Models.Trips
{
    [Table("TripPathPoints")]
    public class TripPathPoint : BaseSupportsFullSync<long>
    {
        public TripPathPoint()
        {
        }

        [Indexed(Name = "idx_tripPathPoints_tripId")] public int TripId { get; set; }
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
        public long Timestamp { get; set; }
        public string TimestampDto { get; set; }
        public TripPathPointType PointType { get; set; }

        /// <summary>
        /// Overridden so the named index attribute can be placed on this class. Get and set pass
        /// straight through to the base property.
        /// </summary>
        [Indexed(Name = "idx_tripPathPoints_deleted")]
        public override long? Deleted
        {
            get => base.Deleted;
            set => base.Deleted = value;
        }

        public override string ToString()
        {
            return $"{nameof(TripPathPoint)} | {LastUpdatedDto} | {PointType}";
        }
    }
}
