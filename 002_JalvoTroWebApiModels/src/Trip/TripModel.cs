using JalvoTro.Web.Api.Models.Extensions;
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models.Trip
{
    /// <summary>
    /// Trip as returned to clients, with server-owned counts and a computed display title.
    /// </summary>
    public class TripModel : TripModelBase
    {
        [Key]
        public long TripId { get; set; }

        [Editable(false)]
        public string UserId { get; set; }

        [Editable(false)]
        public int CatchCount { get; set; }

        [Editable(false)]
        public int CastCount { get; set; }

        [Editable(false)]
        public string Title
        {
            // Location name wins when not blank; otherwise a time-of-day phrase plus " Trip". Trim
            // removes the leading space when the phrase is empty, giving "Trip".
            get =>
                string.IsNullOrWhiteSpace(LocationName)
                    ? (DateTimeOffsetExtensions.TimeOfDayDescription(TripStart) + " Trip").Trim()
                    : LocationName
                ;
        }

        /// <summary>
        /// A value here marks the trip as deleted; null means the trip is live.
        /// </summary>
        [Editable(true)]
        public System.DateTimeOffset? Deleted { get; set; }

        /// <summary>
        /// Optional property that will allow us to map between a known waterbody from our catalogs to a trip instance
        /// </summary>
        public long? BodyOfWaterId { get; set; }

        /// <summary>
        /// Custom-value representing a genuinly unknown water-body - does not constrain the user
        /// from providing alternative values to 'LocationName' to uniquely identify their location.
        /// </summary>
        public string CustomBodyOfWater { get; set; }
    }
}
