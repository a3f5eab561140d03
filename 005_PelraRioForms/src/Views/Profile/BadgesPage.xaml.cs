/*
 * Code-behind for a page typed to UserBadgesViewModel, with its XAML compiled at build time;
 * construction loads the markup and then sets iOS safe-area padding.
 */
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Profile;
using PelraRio.Common.ViewModels.Profile.Badges;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BadgesPage : ContentPageBase<UserBadgesViewModel>
    {
        /// <summary>
        /// Build the BadgesPage instance.
        /// </summary>
        public BadgesPage()
        {
            // Creates the elements declared in XAML, so it must run before any later setup touches
            // the page.
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
        }
    }
}
