/*
 * User model returned after login, adding a refresh token, creation date, a minimum-profile flag,
 * active subscriptions and role names.
 */
using System.Collections.ObjectModel;

namespace JalvoTro.Web.Api.Models.User
{
    public class UserModelAfterLoginV3 : UserModel
    {
        public string RefreshToken { get; set; }
        public System.DateTime? CreateDate { get; set; }

        public bool HasMinimumProfileData { get; set; }
        public Collection<Models.UserSubscriptionModel> ActiveSubscriptions { get; set; }

        public Collection<string> UserRoles { get; set; }
    }
}
