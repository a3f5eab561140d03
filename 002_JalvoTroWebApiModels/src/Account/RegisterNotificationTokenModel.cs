/*
 * Wraps the single notification token string that a client registers.
 */
namespace JalvoTro.Web.Api.Models.Account
{
    public class RegisterNotificationTokenModel
    {
        public string Token { get; set; }
    }
}
