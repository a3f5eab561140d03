/*
 * Sign-in payload with name, email, identity token, authorization code and user id, plus the
 * client platform and app version as in LoginRequestModelV2.
 */
namespace JalvoTro.Web.Api.Models.Account
{
    using Shared.Enums;

    public class SiwaModel
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string IdentityToken { get; set; }
        public string AuthCode { get; set; }
        public string UserId { get; set; }
        public Platforms Platform { get; set; }
        public string AppVersion { get; set; }
    }
}
