/*
 * A heartbeat reply made mostly of flags telling the client which data to refetch and whether to
 * upload its database file, ask for feedback or show an upsell, plus a cache refresh time and a
 * token with its expiry. Refresh flags for tackle and for the feed are grouped in the two nested
 * types.
 */
using System;
using JalvoTro.Web.Api.Models.Feed;

namespace JalvoTro.Web.Api.Models.Heartbeat
{
    public class HeartbeatResponseModel
    {
        public DateTimeOffset CacheRefreshed { get; set; }

        public string EsriToken { get; set; }

        /// <summary>
        /// Not nullable, so when no token is given it holds default(DateTimeOffset) unless set.
        /// </summary>
        public DateTimeOffset EsriTokenExpiresOn { get; set; }

        public bool ShouldUploadDbFile { get; set; }

        public bool ShouldRequestFeedback { get; set; }

        public bool ShouldPremiumUpsell { get; set; }

        public bool ShouldFetchTrips { get; set; }

        public bool ShouldFetchTripPath { get; set; }

        public bool ShouldFetchCatches { get; set; }

        public bool ShouldFetchWaypoints { get; set; }

        public bool ShouldFetchWeather { get; set; }

        public bool ShouldFetchSpecies { get; set; }

        public bool HasNotifications { get; set; }

        public bool LiveListChanged { get; set; }

        /// <summary>
        /// Neither nested object is created here, so TackleUpdates and FeedUpdates stay null until
        /// assigned and readers must check for null.
        /// </summary>
        public TackleUpdatesModel TackleUpdates { get; set; }

        public FeedUpdatesModel FeedUpdates { get; set; }


        /// <summary>
        /// One flag per tackle catalogue table, plus one for the user's own gear.
        /// </summary>
        public class TackleUpdatesModel
        {
            public bool ShouldFetchBrands { get; set; }
            public bool ShouldFetchColors { get; set; }
            public bool ShouldFetchGearTypes { get; set; }
            public bool ShouldFetchGearCategories { get; set; }
            public bool ShouldFetchGearItems { get; set; }
            public bool ShouldFetchGearFamilies { get; set; }
            public bool ShouldFetchConnectedDeviceTypes { get; set; }

            public bool ShouldFetchUserGear { get; set; }
        }

        /// <summary>
        /// Flags for refreshing live anglers and for new posts in the all and friends feeds.
        /// </summary>
        public class FeedUpdatesModel
        {
            public bool ShouldRefreshLiveAnglers { get; set; }

            public bool NewAllFeedPosts { get; set; }

            public bool NewFriendFeedPosts { get; set; }
        }

    }
}
