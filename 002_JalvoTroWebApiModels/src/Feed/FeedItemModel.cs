/*
 * Base shape of a feed entry: ids, timestamp, feed item type, the posting user's profile, bump and
 * comment totals, and the BumpedByUser and CommentedByUser flags. Subclasses pass these through
 * the full constructor.
 */
using System;
using JalvoTro.Shared.Enums;
using JalvoTro.Web.Api.Models.Profile;

namespace JalvoTro.Web.Api.Models.Feed
{
    public class FeedItemModel
    {
        public long FeedItemId { get; set; }

        public long EntityId { get; set; }

        public DateTimeOffset Timestamp { get; set; }

        public FeedItemTypeEnum Type { get; set; }

        public ProfileModel User { get; set; }

        public int TotalBumps { get; set; }

        public int TotalComments { get; set; }

        public bool BumpedByUser { get; set; }

        public bool CommentedByUser { get; set; }

        /// <summary>
        /// Neither constructor sets OtherBumper or Comments, so both stay null unless assigned
        /// afterwards.
        /// </summary>
        public string OtherBumper { get; set; }

        public CommentModel[] Comments { get; set; }

        public FeedItemModel()
        {
        }

        /// <summary>
        /// Parameter order differs from property order: the two flags come before the two totals,
        /// so subclasses must pass bumpedByUser and commentedByUser before totalBumps and
        /// totalComments.
        /// </summary>
        public FeedItemModel(long feedItemId, long entityId, DateTimeOffset timestamp,
            FeedItemTypeEnum type, ProfileModel user, bool bumpedByUser, bool commentedByUser, int totalBumps,
            int totalComments)
        {
            EntityId = entityId;
            FeedItemId = feedItemId;
            Timestamp = timestamp;
            Type = type;
            User = user;
            TotalBumps = totalBumps;
            TotalComments = totalComments;
            BumpedByUser = bumpedByUser;
            CommentedByUser = commentedByUser;
        }
    }
}
