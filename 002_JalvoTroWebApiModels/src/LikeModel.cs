/*
 * A like on a trip, pin, fish catch or comment, each referenced by a nullable id. The target ids
 * are marked editable, while UserId and SyncID are not.
 */
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class LikeModel
    {
        [Key]
        public long Id { get; set; }
        [Editable(true)]
        public long? TripId { get; set; }
        [Editable(true)]
        public long? PinId { get; set; }
        [Editable(true)]
        public long? FishCaughtId { get; set; }
        [Editable(true)]
        public long? CommentId { get; set; }
        [Editable(false)]
        public string UserId { get; set; }
        [Editable(false)]
        public string SyncID { get; set; }
    }
}
