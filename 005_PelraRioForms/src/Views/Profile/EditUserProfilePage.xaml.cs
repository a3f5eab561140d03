/*
 * Builds the profile editing page, turns on the iOS safe area, then anchors the email validator's
 * pattern so it must match the whole input.
 */
using PelraRio.Common.ViewModels.Profile;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditUserProfilePage : ContentPageBase<EditUserProfileViewModel>
    {
        public EditUserProfilePage()
        {
            InitializeComponent();
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

            // InitializeComponent must run first so EmailValidator exists; a null or blank pattern
            // is left unchanged.
            if (!string.IsNullOrWhiteSpace(EmailValidator.RegexPattern))
            {
                // A pattern P becomes ^P$, so text that merely contains a matching address no
                // longer passes.
                EmailValidator.RegexPattern = string.Concat("^", EmailValidator.RegexPattern);
                EmailValidator.RegexPattern = string.Concat(EmailValidator.RegexPattern, "$");
            }
        }
    }
}
