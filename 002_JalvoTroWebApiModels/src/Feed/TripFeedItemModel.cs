/*
 * A feed item for a trip, carrying its start time, optional mode, name, catch, species and badge
 * counts, duration, distance, image, photo list and replay link on top of the shared feed-item
 * fields.
 */
using System;
using JalvoTro.Shared.Enums;
using JalvoTro.Web.Api.Models.Profile;

namespace JalvoTro.Web.Api.Models.Feed
{
    public class TripFeedItemModel : FeedItemModel
    {
        public DateTimeOffset TripStart { get; set; }

        public TripMode? Mode { get; set; }

        public string Name { get; set; }

        public int Catches { get; set; }

        public TimeSpan Duration { get; set; }

        public double Distance { get; set; }

        public int Species { get; set; }

        public int Badges { get; set; }

        public string Image { get; set; }

        /// <summary>
        /// Stored as given and not derived from Photos.Length, so the two can differ.
        /// </summary>
        public int TotalPhotos { get; set; }

        public string[] Photos { get; set; }

        public string ReplayUrl { get; set; }

        public TripFeedItemModel()
        {
        }

        /// <summary>
        /// tripEnd, not tripStart, becomes the base Timestamp, so the feed item is dated by when
        /// the trip finished; tripEnd is not kept anywhere else.
        /// </summary>
        public TripFeedItemModel(long feedItemId, long entityId, DateTimeOffset tripStart, DateTimeOffset tripEnd, TripMode? mode, string name, int catches,
            TimeSpan duration, double distance, int species, int badges, string image, int totalPhotos, string[] photos, FeedItemTypeEnum type,
            string replayUrl, ProfileModel profileModel, bool bumpedByUser, bool commentedByUser, int totalBumps, int totalComments)
            : base(feedItemId, entityId, tripEnd, type, profileModel, bumpedByUser, commentedByUser, totalBumps, totalComments)
        {
            TripStart = tripStart;
            Mode = mode;
            Name = name;
            Catches = catches;
            Duration = duration;
            Distance = distance;
            this.Species = species;
            Badges = badges;
            Image = image;
            TotalPhotos = totalPhotos;
            // A null photo array becomes an empty one, so Photos is never null after this
            // constructor, though the parameterless constructor leaves it null.
            Photos = photos ?? new string[] { };
            ReplayUrl = replayUrl;
        }
    }
}
