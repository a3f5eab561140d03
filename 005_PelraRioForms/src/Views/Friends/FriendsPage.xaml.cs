/*
 * Defines a Xamarin.Forms page for FriendsViewModel that loads its compiled XAML and keeps content
 * inside the iOS safe area.
 */
using PelraRio.Common.ViewModels.Profile.Friends;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.Friends
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FriendsPage :  ContentPageBase<FriendsViewModel>
    {
        public FriendsPage()
        {
            InitializeComponent();

            // On iOS, insets the page so content avoids the notch and home indicator.
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
        }
    }
}
