using System;
using System.ComponentModel.DataAnnotations;
using JalvoTro.Shared;
using JalvoTro.Web.Api.Models.UserGear;

namespace JalvoTro.Web.Api.Models.Waypoint
{
    /// <summary>
    /// Waypoint as the v3 waypoint routes send and take it; a catch adds its fields in CatchModelV3.
    /// </summary>
    public class WaypointModel : BaseModelSupportsSync<long>
    {
        [Editable(true)]
        public string UserId { get; set; }

        [Editable(true)]
        public long? TripId { get; set; }

        [Editable(true)]
        public long? WeatherConditionId { get; set; }

        [Editable(true)]
        public WaypointType Type { get; set; }

        [Editable(true)]
        public decimal Latitude { get; set; }

        [Editable(true)]
        public decimal Longitude { get; set; }

        [Editable(true)]
        public DateTimeOffset Timestamp { get; set; }

        [Editable(true)]
        public string Notes { get; set; }

        [Editable(true)]
        public string PhotoPath { get; set; }

        [Editable(true)]
        public bool IsPinnedToMap { get; set; }

        [Editable(true)]
        public WaypointSource? WaypointSource { get; set; }

        [Editable(true)]
        public string SourceDeviceId { get; set; }

        /// <summary>
        /// Server ids and types of the gear in use when the waypoint was made.
        /// </summary>
        [Editable(true)]
        public UserGearReference[] CurrentGear { get; set; }
    }
}
