/*
 * Time-tracking events for a trip. With no Table attribute, sqlite-net stores them in a table
 * named after the class. Each row holds an event type, the event time in ticks and as a string, an
 * optional duration, connection details and a device id.
 */
using JalvoTro.Shared;
using SQLite;

namespace PelraRio.LocalStorage.Models.Trips
{
    public class TripTimeTracking : BaseSupportsFullSync<long>
    {
        // default/empty constructor needed for sqlite
        public TripTimeTracking() { }

        [Indexed]
        public int TripId { get; set; }
        public TripTimeTrackType TripEventType { get; set; }
        public long EventTime { get; set; }
        public string EventTimeDto { get; set; }
        public long? Duration { get; set; }
        public string ConnectionType { get; set; }
        public bool? IsConnected { get; set; }
        public string DeviceId { get; set; }

        public override string ToString()
        {
            return "TripTimeTracking | " + LastUpdatedDto;
        }
    }
}
