/*
 * Code-behind for a compiled XAML page whose base class takes the challenges view model as its
 * type argument.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PelraRio.Common.ViewModels.Profile.Challenges;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace PelraRio.Forms.Views.Profile {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChallengesPage : ContentPageBase<ChallengesViewModel> {
        public ChallengesPage() {
            InitializeComponent();
            // Keeps page content inside the iOS safe area, clear of the notch and home indicator;
            // other platforms ignore this setting.
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
        }
    }
}
