using System;

namespace JalvoTro.Web.Api.Models.Trip
{
    /// <summary>
    /// Older update payload; its ids and times use narrower types than TripModel.
    /// </summary>
    public class TripUpdateModel
    {
        /// <summary>
        /// Int, while TripModel.TripId is long; an id above int.MaxValue cannot be sent here.
        /// </summary>
        public int TripId { get; set; }

        public string LocationName { get; set; }

        public string PhotoPath { get; set; }

        /// <summary>
        /// Non-nullable DateTime with no offset, unlike TripModelBase.TripEnd.
        /// </summary>
        public DateTime TripEnd { get; set; }

        public int ActiveTime { get; set; }

        public float Distance { get; set; }

        public string Notes { get; set; }

        public int? TripStatus { get; set; }

        /// <summary>
        /// Gets or sets the date time (UTC) at which this instance was last updated by the user.
        /// </summary>
        /// <value>
        /// DateTime
        /// </value>
        /// <seealso cref="ICallDate.LastUpdated"/>
        public System.DateTimeOffset LastUpdated { get; set; }

        public string WaterSourceName { get; set; }

        public bool? IsFullySynced { get; set; } = null;

        public bool? HasStuckChildren { get; set; } = null;

        public decimal? Latitude { get; set; }

        public decimal? Longitude { get; set; }
    }
}
