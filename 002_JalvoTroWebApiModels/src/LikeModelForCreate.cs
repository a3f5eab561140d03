/*
 * Create form for a like, with four nullable target ids for trip, pin, fish caught and comment,
 * plus the user id, a sync id and an optional insert time; all are editable and none is required.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class LikeModelForCreate{
        [Editable(true)]
        public long? TripId { get; set; }
        [Editable(true)]
        public long? PinId { get; set; }
        [Editable(true)]
        public long? FishCaughtId { get; set; }
        [Editable(true)]
        public long? CommentId { get; set; }
        [Editable(true)]
        public string UserId { get; set; }
        [Editable(true)]
        public string SyncID { get; set; }
        /// <summary>
        /// DateTime rather than DateTimeOffset, so no offset travels with this time.
        /// </summary>
        [Editable(true)]
        public DateTime? InsertUTC { get; set; }
    }
}
