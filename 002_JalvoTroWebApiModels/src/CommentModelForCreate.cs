/*
 * Input for creating a comment. Required on the nullable TripId rejects a request with no trip.
 * Error messages put a code before the bar, such as 000.001, ahead of the readable text.
 */
using System;

namespace JalvoTro.Web.Api.Models
{
    public class CommentModelForCreate
    {
        public string SyncID { get; set; }
        [System.ComponentModel.DataAnnotations.Required(ErrorMessage = "000.001|Value is required.")]
        public long? TripId { get; set; }
        public long? PinId { get; set; }
        public long? FishCaughtId { get; set; }
        public long? ParentId { get; set; }
        public DateTimeOffset? CreatedDate { get; set; }
        /// <summary>
        /// Content must be present and no longer than 512 characters.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required(ErrorMessage = "000.001|Value is required.")]
        [System.ComponentModel.DataAnnotations.MaxLength(512, ErrorMessage = "000.005|The value is too long for this field")]
        public string Content { get; set; }
    }
}
