/*
 * Extends the Google login payload with a required Platforms value and an optional app version
 * string.
 */
using JalvoTro.Shared.Enums;
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class GoogleLoginModelV2 : GoogleLoginModel
    {
        [Required]
        public Platforms Platform { get; set; }
        public string AppVersion { get; set; }
    }
}
