/*
 * A feed item for an earned badge, adding a brand id and level to the shared feed-item fields,
 * which the full constructor hands unchanged to the FeedItemModel constructor.
 */
using System;
using JalvoTro.Shared.Enums;
using JalvoTro.Web.Api.Models.Profile;

namespace JalvoTro.Web.Api.Models.Feed
{
    public class BadgeEarnedFeedItemModel : FeedItemModel
    {
        public long BrandId { get; set; }

        public int Level { get; set; }

        /// <summary>
        /// Leaves every property at its default, so instances can be filled by object initializers
        /// or serializers.
        /// </summary>
        public BadgeEarnedFeedItemModel()
        {
        }

        public BadgeEarnedFeedItemModel(long brandId, int level, long feedItemId, long entityId, DateTimeOffset timestamp,
            FeedItemTypeEnum type, ProfileModel profileModel, bool bumpedByUser, bool commentedByUser, int totalBumps,
            int totalComments)
            : base(feedItemId, entityId, timestamp, type, profileModel, bumpedByUser, commentedByUser, totalBumps,
                totalComments)
        {
            BrandId = brandId;
            Level = level;
        }
    }
}
