/*
 * Describes one social feed card for a trip, catch or pin, carrying the sharing user, trip totals,
 * species, measurements, thumbnails, map image and position. Apart from the key and
 * GlobalPermalinkId, every property is marked not editable. Title is computed on each read from
 * CardType, preferring a location or species name and falling back to a phrase built from the
 * time-of-day description of EventDate when that name is blank.
 */
using JalvoTro.Shared;
using JalvoTro.Web.Api.Models.Extensions;
using JalvoTro.Web.Api.Models.User;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models.Profile
{
    public class SocialFeedItemModel
    {
        [Key]
        public long Id { get; set; }

        [Editable(false)]
        public Guid UserId { get; set; }

        [Editable(false)]
        public UserModelForShare User { get; set; }

        [Editable(false)]
        public string CardType { get; set; }

        [Editable(false)]
        public bool IsFavorite { get; set; }

        [Editable(false)]
        public long TripId { get; set; }

        [Editable(false)]
        public long EventId { get; set; }

        [Editable(false)]
        public DateTimeOffset EventDate { get; set; }

        [Editable(false)]
        public string EventPhotoPath { get; set; }

        [Editable(false)]
        public string TripLocationName { get; set; }

        [Editable(false)]
        public int TripCatches { get; set; }

        [Editable(false)]
        public int TripCasts { get; set; }

        [Editable(false)]
        public int SubSpeciesId { get; set; }

        [Editable(false)]
        public string SubSpeciesName { get; set; }

        [Editable(false)]
        public string Weight { get; set; }

        [Editable(false)]
        public string Length { get; set; }

        [Editable(false)]
        public List<string> Thumbnails { get; set; }

        [Editable(false)]
        public string TripMapImage { get; set; }

        [Editable(false)]
        public long WaypointTypeId { get; set; }

        [Editable(false)]
        public decimal Latitude { get; set; }

        [Editable(false)]
        public decimal Longitude { get; set; }

        [Editable(false)]
        public string Title
        {
            get
            {
                // Matching is exact and case-sensitive; any other CardType, null included, yields
                // an empty title.
                switch (CardType)
                {
                    // A non-blank location name wins; otherwise the EventDate time-of-day
                    // description plus " Trip".
                    case "TRIP":
                        return string.IsNullOrWhiteSpace(TripLocationName)
                            ? DateTimeOffsetExtensions.TimeOfDayDescription(EventDate) + " Trip"
                            : TripLocationName
                        ;
                    // Uses the species name, else the EventDate time-of-day description plus "
                    // Catch".
                    case "CATCH":
                        return string.IsNullOrWhiteSpace(SubSpeciesName)
                            ? DateTimeOffsetExtensions.TimeOfDayDescription(EventDate) + " Catch"
                            : SubSpeciesName
                        ;
                    case "PIN":
                        if (string.IsNullOrWhiteSpace(TripLocationName))
                        {
                            // WaypointTypeId is turned into its decimal string and parsed as a
                            // WaypointType; when parsing fails an empty string is appended, so the
                            // title ends with the separating space.
                            return DateTimeOffsetExtensions.TimeOfDayDescription(EventDate) + " " +
                                   (Enum.TryParse(Convert.ToString(WaypointTypeId), out WaypointType waypointType)
                                       ? waypointType.GetDescription()
                                       : string.Empty)
                            ;
                        }

                        return TripLocationName;
                    default:
                        return string.Empty;
                }
            }
        }

        [Editable(false)]
        public UserModelForShare ShareTargetUser { get; set; }

        public Guid GlobalPermalinkId { get; set; }
    }
}
