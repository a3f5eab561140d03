/*
 * Sign-up input with validation attributes. Email is required and must be a valid address,
 * Password must be 6 to 50 characters, and the name, zip and handle fields have length caps.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class UserModelForCreate
    {
        [MaxLength(150)]
        public string FirstName { get; set; }
        [MaxLength(150)]
        public string LastName { get; set; }
        [Required(ErrorMessage = "000.001|Value is required.")]
        [EmailAddress(ErrorMessage = "000.002|Email address entered is not a valid email.")]
        public string Email { get; set; }
        /// <summary>
        /// EmailConfirmed defaults to true, and SecurityStamp gets a new GUID string for each
        /// instance, so both have values unless a caller assigns others.
        /// </summary>
        public bool EmailConfirmed { get; set; } = true;
        [MaxLength(15)]
        public string ZipCode { get; set; }
        [MaxLength(256)]
        public string UserHandle { get; set; }
        [Required]
        [MaxLength(50, ErrorMessage = "Password max length = 50")]
        [MinLength(6, ErrorMessage = "Password min length = 6")]
        public string Password { get; set; }
        public string SecurityStamp { get; set; } = Guid.NewGuid().ToString();
    }
}
