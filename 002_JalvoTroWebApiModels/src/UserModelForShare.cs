/*
 * Public profile view of a user. The two photo properties normalize blank values when read, so
 * clients see null instead of empty text.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class UserModelForShare
    {
        /// <summary>
        /// These backing fields keep whatever was assigned; only the getters apply the blank check.
        /// </summary>
        private string _backgroundPhoto;
        private string _profilePhoto;

        [Key]
        public string Id { get; set; }
        [Editable(false)]
        public string FirstName { get; set; }
        [Editable(false)]
        public string LastName { get; set; }
        [Editable(false)]
        public string UserHandle { get; set; }
        [Editable(false)]
        public USStateModel State { get; set; }
        [Editable(false)]
        public string City { get; set; }
        [Editable(false)]
        public string ZipCode { get; set; }
        [Editable(false)]
        public string ProfilePhoto
        {
            // Null, empty and whitespace-only values all read back as null. For example, "  "
            // returns null, while "a.jpg" is returned unchanged.
            get => String.IsNullOrWhiteSpace(_profilePhoto) ? null : _profilePhoto;
            set => _profilePhoto = value;
        }

        [Editable(false)]
        public string BackgroundPhoto
        {
            get => String.IsNullOrWhiteSpace(_backgroundPhoto) ? null : _backgroundPhoto;
            set => _backgroundPhoto = value;
        }

        [Editable(false)]
        public ExpertModel Expert { get; set; }
    }
}
