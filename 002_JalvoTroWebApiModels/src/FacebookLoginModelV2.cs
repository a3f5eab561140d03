/*
 * Extends the Facebook login payload with a required Platforms value and an optional app version
 * string.
 */
using JalvoTro.Shared.Enums;
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class FacebookLoginModelV2 : FacebookLoginModel
    {
        [Required]
        public Platforms Platform { get; set; }
        public string AppVersion { get; set; }
    }
}
