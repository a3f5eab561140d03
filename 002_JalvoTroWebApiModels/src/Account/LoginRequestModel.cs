/*
 * Login credential models; LoginRequestModelV2 keeps the same required email and password checks
 * and adds the client platform and app version.
 */
namespace JalvoTro.Web.Api.Models.Account
{
    using System.ComponentModel.DataAnnotations;
    using Constants;
    using Shared.Enums;

    public class LoginRequestModel
    {
        /// <summary>
        /// A missing value fails validation with the coded "000.001" message from ControllerErrors.
        /// </summary>
        [Required(ErrorMessage = Constants.ControllerErrors.ValueIsRequired)]
        public string Email { get; set; }

        [Required(ErrorMessage = Constants.ControllerErrors.ValueIsRequired)]
        public string Password { get; set; }
    }

    public class LoginRequestModelV2 : LoginRequestModel
    {
        [Required]
        public Platforms Platform { get; set; }

        public string AppVersion { get; set; }
    }
}
