/*
 * Holds the refresh token and JWT pair returned by a token refresh.
 */
namespace JalvoTro.Web.Api.Models.Account
{
    public class RefreshJwtResultModel
    {
        public string RefreshToken { get; set; }
        public string Jwt { get; set; }
    }
}
