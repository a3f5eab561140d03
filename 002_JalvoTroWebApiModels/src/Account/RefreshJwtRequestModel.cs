/*
 * Carries a user id, an expired JWT and a refresh token for a token refresh request.
 */
namespace JalvoTro.Web.Api.Models.Account
{
    public class RefreshJwtRequestModel
    {
        public string UserId { get; set; }

        public string ExpiredJwt { get; set; }

        public string ValidRefreshToken { get; set; }
    }
}
