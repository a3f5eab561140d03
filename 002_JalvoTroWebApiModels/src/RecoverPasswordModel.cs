/*
 * Takes an email for password recovery; it must be present and well formed, and each failure gives
 * its own code-prefixed message.
 */
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class RecoverPasswordModel
    {
        [Required(ErrorMessage = "000.001|Value is required.")]
        [EmailAddress(ErrorMessage = "000.002|Email address entered is not a valid email.")]
        public string Email { get; set; }
    }
}
