/*
 * Records one timed event on a trip, keyed by Id and tied to its trip by the non-editable TripId,
 * with event type, time, integer duration, connection details and device id.
 */
using JalvoTro.Shared;
using System;
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models.Trip
{
    public class TripTimeTrackModel
    {
        [Key]
        public long Id { get; set; }

        [Editable(false)]
        public long TripId { get; set; }

        [Editable(true)]
        public TripTimeTrackType EventType { get; set; }

        [Editable(true)]
        public DateTimeOffset EventTime { get; set; }

        [Editable(true)]
        public int Duration { get; set; }

        [Editable(true)]
        public string ConnectionType { get; set; }

        /// <summary>
        /// Nullable, so the connection state may be absent.
        /// </summary>
        [Editable(true)]
        public bool? IsConnected { get; set; }

        [Editable(true)]
        public string DeviceId { get; set; }
    }
}
