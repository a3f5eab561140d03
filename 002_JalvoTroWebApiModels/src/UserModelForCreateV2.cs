/*
 * Sign-up input that adds a required Platform on top of every UserModelForCreate rule.
 */
using JalvoTro.Shared.Enums;
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class UserModelForCreateV2 : UserModelForCreate
    {
        [Required]
        public Platforms Platform { get; set; }
    }
}
