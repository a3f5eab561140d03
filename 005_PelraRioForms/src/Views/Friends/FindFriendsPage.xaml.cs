/*
 * Code-behind for a compiled XAML page whose base class is typed on FindFriendViewModel, and which
 * keeps its content inside the iOS safe area.
 */
using PelraRio.Common.ViewModels.Friends;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.Friends
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FindFriendsPage : ContentPageBase<FindFriendViewModel>
    {
        public FindFriendsPage()
        {
            InitializeComponent();
            // Insets the layout clear of the iOS notch and home indicator; other platforms ignore
            // this iOS-specific setting.
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
        }
    }
}
