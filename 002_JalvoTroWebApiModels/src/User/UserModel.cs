using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace JalvoTro.Web.Api.Models.User
{
    /// <summary>
    /// Full account record; the Editable attributes mark which fields a client may change (true)
    /// and which only the server sets (false).
    /// </summary>
    public class UserModel
    {
        /// <summary>
        /// Backing fields let the photo getters turn blank values into null.
        /// </summary>
        private string _profilePhoto;
        private string _backgroundPhoto;
        [Key]
        public string Id { get; set; }

        [Editable(false)]
        public string ActiveJWTToken { get; set; }

        [Editable(true)]
        public string FirstName { get; set; }

        [Editable(true)]
        public string LastName { get; set; }

        /// <summary>
        /// Editable(true) applies to State; the blank line between them does not matter.
        /// </summary>
        [Editable(true)]

        public USStateModel State { get; set; }

        [Editable(true)]
        public string City { get; set; }

        [Editable(true)]
        public string ZipCode { get; set; }

        [Editable(false)]
        public string AnglerScore { get; set; }

        [Editable(true)]
        public string Email { get; set; }

        [Editable(false)]
        public string PasswordHash { get; set; }

        [Editable(false)]
        public string PhoneNumber { get; set; }

        [Editable(false)]
        public bool PhoneNumberConfirmed { get; set; }

        [Editable(true)]
        public bool TwoFactorEnabled { get; set; }

        [Editable(false)]
        public System.DateTime? LockoutEndDateUtc { get; set; }

        [Editable(false)]
        public bool LockoutEnabled { get; set; }

        [Editable(false)]
        public int AccessFailedCount { get; set; }

        [Editable(false)]
        public string UserName { get; set; }

        [Editable(true)]
        public string UserHandle { get; set; }

        [Editable(true)]
        public int? Gender { get; set; }

        [Editable(true)]
        public System.DateTime? Birthday { get; set; }

        [Editable(false)]
        public int? NumberOfLogins { get; set; }

        [Editable(false)]
        public System.DateTime? LastLoginDate { get; set; }

        [Editable(false)]
        public string EmailConfirmationCode { get; set; }

        [Editable(false)]
        public System.DateTime? SubscriptionEndDate { get; set; }

        /// <summary>
        /// Starts as true for any new instance unless the server sets it otherwise.
        /// </summary>
        [Editable(false)]
        public bool EmailConfirmed { get; set; } = true;

        /// <summary>
        /// Empty or whitespace-only values read back as null, so callers only need a null check;
        /// the raw value is still stored.
        /// </summary>
        [Editable(true)]
        public string ProfilePhoto { get => string.IsNullOrWhiteSpace(_profilePhoto) ? null : _profilePhoto; set => _profilePhoto = value; }

        /// <summary>
        /// Same as ProfilePhoto: a blank background reads as null.
        /// </summary>
        [Editable(true)]
        public string BackgroundPhoto { get => string.IsNullOrWhiteSpace(_backgroundPhoto) ? null : _backgroundPhoto; set => _backgroundPhoto = value; }

        /// <summary>
        /// Each new instance gets a fresh GUID string unless one is supplied.
        /// </summary>
        [Editable(false)]
        public string SecurityStamp { get; set; } = System.Guid.NewGuid().ToString();

        [Editable(false)]
        public ICollection<UserLoginModel> Logins { get; set; }

        [Editable(false)]
        public ICollection<RoleModel> Roles { get; set; }

        [Editable(false)]
        public ExpertModel Expert { get; set; }

        /// <summary>
        /// Editable, unlike PasswordHash, so a client can send a plain password with this model.
        /// </summary>
        [Editable(true)]
        public string Password { get; set; }
        
        /// <summary>
        /// Set to true if user has requested their database be re-uploaded.  When this property is true
        /// the database will also be immediately guaranteed to be queued.  When the database is done being
        /// uploaded, this will be set back to false.
        /// </summary>
        public bool UploadDbRequestQueued { get; set; } = false;

        /// <summary>
        /// Indicates whether user has been prompted to provide feedback
        /// </summary>
        public bool FeedbackRequested { get; set; } = false;

        /// <summary>
        /// Date/time when user was requested to provide feedback
        /// </summary>
        public System.DateTimeOffset? FeedbackRequestedOn { get; set; }

        /// <summary>
        /// Indicates whether user has been shown the premium upsell
        /// </summary>
        public bool PremiumUpsellRequested { get; set; } = false;

        /// <summary>
        /// Date/time when user was shown the premium upsell
        /// </summary>
        public System.DateTimeOffset? PremiumUpsellRequestedOn { get; set; }
    }
}
