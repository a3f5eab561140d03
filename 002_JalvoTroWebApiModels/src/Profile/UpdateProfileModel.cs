/*
 * Carries the user-editable profile fields: names, handle, and profile and background photo
 * references.
 */
namespace JalvoTro.Web.Api.Models.Profile
{
    public class UpdateProfileModel
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Handle { get; set; }

        public string ProfilePhoto { get; set; }

        public string BackgroundPhoto { get; set; }
    }
}
