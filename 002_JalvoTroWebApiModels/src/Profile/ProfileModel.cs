/*
 * Describes a user profile with relationship and account flags, names, photos, summary stats and
 * any pending friend request; two read-only properties derive display text from the names.
 */
using System;

namespace JalvoTro.Web.Api.Models.Profile
{
    public class ProfileModel
    {
        public Guid UserId { get; set; }
        
        public bool IsFriend { get; set; }

        public bool IsExpert { get; set; }

        public bool HasPro { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// Joins with a space and trims, so a null or empty part leaves no stray space: "Ana" and
        /// null give "Ana".
        /// </summary>
        public string FormattedFirstAndLastName { get => (FirstName + " " + LastName).Trim(); }

        public string Handle { get; set; }

        public string DisplayName { get => string.IsNullOrWhiteSpace(FormattedFirstAndLastName) ? "@" + Handle : FormattedFirstAndLastName; }

        public string ProfilePhoto { get; set; }

        public string BackgroundPhoto { get; set; }

        public string LiveTripUrl { get; set; }

        public ProfileSummaryStats Statistics { get; set; }

        public FriendRequest PendingRequest { get; set; }

        public class FriendRequest
        {
            public Guid SourceId { get; set; }

            public Guid TargetId { get; set; }
        }
    }
}
