/*
 * A single comment on a feed item: the author's profile, when it was made, and its text.
 */
using System;
using JalvoTro.Web.Api.Models.Profile;

namespace JalvoTro.Web.Api.Models.Feed
{
    public class CommentModel
    {
        public ProfileModel User { get; set; }

        public DateTimeOffset Timestamp { get; set; }

        public string Text { get; set; }
    }
}
