/*
 * Binds a token reply's access_token and expires_in keys; expires_in is a plain int count.
 */
namespace JalvoTro.Web.Api.Models
{
    public class EsriTokenResponse
    {
        public string access_token { get; set; }
        public int expires_in { get; set; }
    }
}
