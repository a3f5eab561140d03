/*
 * Code-behind for the friends page, typed with FriendsViewModel through its generic base and built
 * from XAML compiled at build time.
 */
using PelraRio.Common;
using PelraRio.Common.FriendRequest;
using PelraRio.Common.ViewModels.Profile.Friends;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.Friends
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FriendsPage : ContentPageBase<FriendsViewModel>
    {
        public FriendsPage()
        {
            // Builds the controls declared in the page's XAML, so they exist only after this call.
            this.InitializeComponent();
        }
    }
}
