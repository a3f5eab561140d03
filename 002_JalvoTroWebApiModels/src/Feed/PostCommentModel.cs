/*
 * Carries a new comment's target feed item id, its timestamp and its text.
 */
using System;

namespace JalvoTro.Web.Api.Models.Feed
{
    public class PostCommentModel
    {
        public long FeedItemId { get; set; }

        public DateTimeOffset Timestamp { get; set; }

        public string Text { get; set; }
    }
}
