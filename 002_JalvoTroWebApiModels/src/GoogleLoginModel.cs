/*
 * Binds a Google login payload: a required Google id, a token object whose expires_in key maps to
 * ExpiresIn, and a profile object that requires id, email, given and family names.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class GoogleLoginModel
    {
        /// <summary>
        /// GoogleId is required both here and inside the profile object.
        /// </summary>
        [Required(ErrorMessage = "000.001|Value is required.")]
        public string GoogleId { get; set; }
        public GoogleTokenObject TokenObj { get; set; }
        public GoogleProfileObject ProfileObj { get; set; }
    }

    public class GoogleProfileObject
    {
        [Required(ErrorMessage = "000.001|Value is required.")]
        public string GoogleId { get; set; }
        public string ImageUrl { get; set; }
        [Required(ErrorMessage = "000.001|Value is required.")]
        [EmailAddress(ErrorMessage = "000.002|Email address entered is not a valid email.")]
        public string Email { get; set; }
        public string Name { get; set; }
        [Required(ErrorMessage = "000.001|Value is required.")]
        public string GivenName { get; set; }
        [Required(ErrorMessage = "000.001|Value is required.")]
        public string FamilyName { get; set; }
    }

    public class GoogleTokenObject
    {
        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }
    }
}
