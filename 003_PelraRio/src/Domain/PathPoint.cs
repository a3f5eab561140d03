/*
 * Holds one timestamped latitude and longitude sample tied to a trip through TripId, tagged with a
 * point type.
 */
using System;
using JalvoTro.Shared;

namespace PelraRio.Domain
{
    public class PathPoint : DomainBase
    {
        public int TripId { get; set; }
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
        public DateTimeOffset Timestamp { get; set; }
        public TripPathPointType PointType { get; set; }
    }
}
