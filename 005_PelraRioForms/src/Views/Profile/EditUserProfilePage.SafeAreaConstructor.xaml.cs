/*
 * Builds the profile editing page from its compiled XAML and, on iOS, keeps the page content
 * inside the safe area so system bars don't cover it.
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
        }
    }
}
