/*
 * Takes a reset id, reset token and new password, all required, with the password capped at 50
 * characters.
 */
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class ResetPasswordModel
    {
        [Required]
        public string ResetId { get; set; }
        [Required]
        public string ResetToken { get; set; }
        [Required]
        [MaxLength(50)]
        public string NewPassword { get; set; }
    }
}
