/*
 * Records one timed event of a trip, keyed by TripId, with its event type, time, optional
 * duration, connection state and the device that logged it.
 */
using System;
using JalvoTro.Shared;

namespace PelraRio.Domain
{
    public class TripTimeTrack
    {
        public int? Id { get; set; }
        public int TripId { get; set; }
        public TripTimeTrackType TripEventType { get; set; }
        public DateTimeOffset EventTime { get; set; }
        public TimeSpan? Duration { get; set; }
        public string ConnectionType { get; set; }
        public bool? IsConnected { get; set; }
        public string DeviceId { get; set; }
    }
}
