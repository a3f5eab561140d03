/*
 * Comment author details returned inside CommentModel. The Id is a string key, and every other
 * field is marked read-only.
 */
namespace JalvoTro.Web.Api.Models
{
    public class UserModelForComment
    {
        [System.ComponentModel.DataAnnotations.Key]
        public string Id { get; set; }
        [System.ComponentModel.DataAnnotations.Editable(false)]
        public string FirstName { get; set; }
        [System.ComponentModel.DataAnnotations.Editable(false)]
        public string LastName { get; set; }
        [System.ComponentModel.DataAnnotations.Editable(false)]
        public string Email { get; set; }
        /// <summary>
        /// Passed through unchanged, whereas UserModelForShare turns blank photo values into null.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Editable(false)]
        public string ProfilePhoto { get; set; }
    }
}
