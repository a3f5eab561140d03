/*
 * Returns a comment together with its author and nested replies. A comment attaches through the
 * nullable TripId, PinId or FishCaughtId, and ParentId links a reply to its parent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class CommentModel
    {
        [Key]
        public long Id { get; set; }
        public string SyncID { get; set; }
        public long? TripId { get; set; }
        public long? PinId { get; set; }
        public long? FishCaughtId { get; set; }
        public UserModelForComment User { get; set; }
        public DateTimeOffset CreatedDate { get; set; }
        public long? ParentId { get; set; }
        public DateTimeOffset? EditedDate { get; set; }
        public string Content { get; set; }
        /// <summary>
        /// Starts as an empty collection, so a new comment reports zero replies rather than null.
        /// </summary>
        public virtual ICollection<CommentModel> Comments { get; set; } = new System.Collections.ObjectModel.Collection<CommentModel>();

    }
}
