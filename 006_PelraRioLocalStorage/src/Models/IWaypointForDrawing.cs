using JalvoTro.Shared;

namespace PelraRio.LocalStorage.Models
{
    /// <summary>
    /// A minimal interface exposing only the barebones properties required to draw a <see cref="Catch"/> or a
    /// <see cref="TripCondition"/> on a map.
    /// </summary>
    public interface IWaypointForDrawing
    {
        /// <summary>
        /// The waypoint types this may draw on a map are listed in the summary; WaypointType tells
        /// them apart.
        /// </summary>
        public int Id { get; }
        public WaypointType WaypointType { get; }
        public decimal Latitude { get; }
        public decimal Longitude { get; }
        public string TimestampDto { get; }
        public bool Pinned { get; }
        public string PhotoFileName { get; }
        /// <summary>
        /// OwnerId is the only settable member, so the owner can be assigned after the waypoint is
        /// loaded.
        /// </summary>
        public string OwnerId { get; set; }
    }
}
