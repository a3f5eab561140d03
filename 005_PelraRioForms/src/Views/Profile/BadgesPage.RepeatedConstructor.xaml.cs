/*
 * Code-behind for a badges page typed to UserBadgesViewModel; the constructor builds the compiled
 * XAML view, then applies an iOS-only layout setting.
 */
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
            InitializeComponent();
            // Keeps page content clear of the iOS status bar, notch and home indicator; other
            // platforms ignore it.
            On<iOS>().SetUseSafeArea(true);
        }
    }
}
