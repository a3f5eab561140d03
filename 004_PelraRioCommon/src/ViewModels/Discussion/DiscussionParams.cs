/*
 * Carries the data a discussion view needs about one feed item. Each of the three constructors
 * sets the common fields: item id, image, bump and comment counts, whether the user bumped it,
 * display name, date, item name and profile image. Each then adds the fields for one kind of item:
 * trip (replay URL, mode icon, trip flags), badge (badge, type, icon, colour, brand, level) or
 * challenge. Properties that the chosen constructor does not set keep their defaults of null,
 * false or 0. Consumers should check IsTripFeed, IsBadgeFeed or IsChallengeFeed before reading the
 * kind-specific values.
 */
using JalvoTro.Shared.Badges;
using PelraRio.Domain;
using PelraRio.Domain.Gear;
using PelraRio.Domain.Tournaments;
using PelraRio.Common.ViewModels.Profile;
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;

namespace PelraRio.Common.ViewModels.Discussion
{
    public partial class DiscussionParams
    {
        public long FeedItemId { get; }
        public string ImagePath { get; }
        public int TotalBumps { get; }
        public int TotalComments { get; }
        public bool BumpedByUser { get; }
        public bool CommentedByUser { get; }
        public string DisplayName { get; }
        public string FeedItemDate { get; }
        public bool IsTripFeed { get; }
        public bool HasTripMode { get; }
        public string TripFeedItemReplayUrl { get; }

        public string FeedItemName { get; }
        public string TripDuration { get; }
        public string ModeIcon { get; }

        public bool IsBadgeFeed { get; }
        /// <summary>
        /// Badge and Brand have public setters and can be replaced after construction; the other
        /// badge values are fixed once built.
        /// </summary>
        public Badge Badge { get; set; }
        public Brand Brand { get; set; }
        public int Level { get; }
        public string Name { get; }
        public BadgeType BadgeType { get; }
        public string BadgeIcon { get; }
        public Color BadgeBackgroundColor { get; }

        public bool IsChallengeFeed { get; }
        public Challenge Challenge { get; }

        /// <summary>
        /// Settable, unlike most properties here, so the profile image can be swapped without
        /// rebuilding the params.
        /// </summary>
        public ProfileImageViewModel ProfileImageViewModel { get; set; }

        /// <summary>
        /// Trip constructor. Here profileImageViewModel comes after feeditemname, while the other
        /// two constructors take it before feeditemname, so positional callers must follow each
        /// overload's own order.
        /// </summary>
        public DiscussionParams(long feedItemId, string imagepath, int totalbumps, bool bumpedbyuser,
                                string displayname, string feeditemdate, string feeditemname, ProfileImageViewModel profileImageViewModel, 
                                string tripreplyurl, string modeicon, bool istripfeed, bool hasTripMode, int totalComments)
        {
            FeedItemId = feedItemId;
            ImagePath = imagepath;
            TotalBumps = totalbumps;
            BumpedByUser = bumpedbyuser;
            DisplayName = displayname;
            FeedItemDate = feeditemdate;
            TripFeedItemReplayUrl = tripreplyurl;
            FeedItemName = feeditemname;
            ModeIcon = modeicon;
            HasTripMode = hasTripMode;
            IsTripFeed = istripfeed;
            ProfileImageViewModel = profileImageViewModel;
            TotalComments = totalComments;
        }

        /// <summary>
        /// Badge constructor. The trip flags stay false and Challenge stays null. The caller must
        /// pass isbadgefeed itself, since using this overload does not set it to true.
        /// </summary>
        public DiscussionParams(long feedItemId, string imagepath, int totalbumps, bool bumpedbyuser,
                                string displayname, string feeditemdate, ProfileImageViewModel profileImageViewModel,
                                string feeditemname, bool isbadgefeed, Badge badge, BadgeType badgetype, string badgeicon, Color badgebackground, Brand brand,
                                int level, int totalComments)
        {
            FeedItemId = feedItemId;
            ImagePath = imagepath;
            TotalBumps = totalbumps;
            BumpedByUser = bumpedbyuser;
            DisplayName = displayname;
            FeedItemDate = feeditemdate;
            FeedItemName = feeditemname;
            IsBadgeFeed = isbadgefeed;
            Badge = badge;
            BadgeIcon = badgeicon;
            BadgeBackgroundColor = badgebackground;
            ProfileImageViewModel = profileImageViewModel;
            Brand = brand;
            Level = level;
            BadgeType = badgetype;
            TotalComments = totalComments;
        }

        /// <summary>
        /// Challenge constructor. Badge, Brand and the trip values stay at their defaults, and the
        /// caller supplies ischallengefeed.
        /// </summary>
        public DiscussionParams(long feedItemId, string imagepath, int totalbumps, bool bumpedbyuser,
                                string displayname, string feeditemdate, ProfileImageViewModel profileImageViewModel,
                                string feeditemname, bool ischallengefeed, Challenge challenge, int totalComments)
        {
            FeedItemId = feedItemId;
            ImagePath = imagepath;
            TotalBumps = totalbumps;
            BumpedByUser = bumpedbyuser;
            DisplayName = displayname;
            FeedItemDate = feeditemdate;
            FeedItemName = feeditemname;
            ProfileImageViewModel = profileImageViewModel;
            IsChallengeFeed = ischallengefeed;
            Challenge = challenge;
            TotalComments = totalComments;
        }
    }
}
