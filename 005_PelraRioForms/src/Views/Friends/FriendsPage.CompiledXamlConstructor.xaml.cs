/*
 * Supplies the friends page's code-behind, a page typed to FriendsViewModel whose XAML is compiled
 * at build time.
 */
using PelraRio.Common;
using PelraRio.Common.ViewModels.Profile.Friends;
using PelraRio.Forms.Views;
using MvvmCross;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.Friends
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FriendsPage : ContentPageBase<FriendsViewModel>
    {
        public FriendsPage()
        {
            // Builds the page from its compiled XAML, so controls declared there exist only after
            // this call.
            InitializeComponent();
        }
    }
}
