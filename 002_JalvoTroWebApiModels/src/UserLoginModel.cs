/*
 * Links an external login to a user; the three Key attributes mark provider, provider key and user
 * id together as the key, and the token is editable.
 */
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class UserLoginModel
    {
        [Key]
        public string LoginProvider { get; set; }
        [Key]
        public string ProviderKey { get; set; }        
        [Key]
        public string UserId { get; set; }
        [Editable(true)]
        public string Token { get; set; }
    }
}
