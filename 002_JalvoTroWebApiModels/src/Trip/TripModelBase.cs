using JalvoTro.Shared.Enums;
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models.Trip
{
    /// <summary>
    /// Fields shared by trip reads and trip creation; location comes from the nullable locatable
    /// base.
    /// </summary>
    public class TripModelBase : NullableLocatableModelBase
    {
        [Editable(true)]
        public string LocationName { get; set; }

        [Editable(true)]
        public string PhotoPath { get; set; }

        /// <summary>
        /// Not editable: the start time is fixed once set, while TripEnd can change.
        /// </summary>
        [Editable(false)]
        public System.DateTimeOffset? TripStart { get; set; }

        [Editable(true)]
        public System.DateTimeOffset? TripEnd { get; set; }

        [Editable(true)]
        public long? ActiveTime { get; set; }

        /// <summary>
        /// Distance in meters
        /// </summary>
        [Editable(true)]
        public float? Distance { get; set; }

        [Editable(true)]
        public string Notes { get; set; }

        /// <summary>
        /// Obsolete but still serialized so older clients keep working.
        /// </summary>
        [System.Obsolete]
        [Editable(true)]
        public int? TripStatus { get; set; }

        [Editable(true)]
        public Permissions Permissions { get; set; }

        /// <summary>
        /// Participant user ids; null and an empty array are separate values on the wire.
        /// </summary>
        [Editable(true)]
        public System.Guid[] Participants { get; set; }

        /// <summary>
        /// Gets or sets the date time (UTC) at which this instance was last updated by the user.
        /// </summary>
        /// <value>
        /// DateTime
        /// </value>
        /// <seealso cref="ICallDate.LastUpdated"/>
        [Editable(true)]
        public System.DateTimeOffset LastUpdated { get; set; }

        [Editable(true)]
        public string WaterSourceName { get; set; }

        [Editable(true)]
        public bool IsFavorite { get; set; }

        /// <summary>
        /// Starts as null, meaning unknown, which differs from false.
        /// </summary>
        [Editable(true)]
        public bool? IsFullySynced { get; set; } = null;

        /// <summary>
        /// Deprecated, we no longer use this property
        /// </summary>
        [Editable(true)]
        public bool? HasStuckChildren { get; set; } = null;

        [Editable(true)]
        public bool? LocationAlwaysAllowed { get; set; }

        /// <summary>
        /// For use with web.api only. Do not use for android / iOS apps
        /// </summary>
        [Editable(false)]
        public bool CreatedByZaldevanVision { get; set; } = false;

        /// <summary>
        /// Null means no mode was given.
        /// </summary>
        [Editable(true)]
        public TripMode? TripMode { get; set; }
    }
}
