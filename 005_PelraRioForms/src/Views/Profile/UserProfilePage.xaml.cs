/*
 * Shows a user profile page that, each time it appears, shifts its iOS layout up by the status bar
 * height, flags whether the view model is the local user's and refreshes that profile, then
 * notifies bindings and broadcasts a message.
 */
using PelraRio.Common.ViewModels.Profile;
using MvvmCross;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.Profile {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserProfilePage : ContentPageBase<BaseProfileViewModel>
    {
        public UserProfilePage () {
            InitializeComponent ();
            On<iOS>().SetUseSafeArea(true);
        }
        
        protected async override void OnAppearing()
        {
            base.OnAppearing();

            if (DeviceInfo.Platform == DevicePlatform.iOS){
                // A negative top margin pulls the layout up under the status bar; a height of 20
                // gives a top margin of -20.
                mainLayout.Margin = new Thickness(0, - ViewModel.StatusBarHeight, 0, 0);
            }

            if(ViewModel is LocalUserProfileViewModel){
                ViewModel.IsLocalUserProfileViewModel = true;
                // The refresh is awaited, so the change notification and message below come only
                // after the data reloads.
                await (ViewModel as LocalUserProfileViewModel).RefreshProfileData(System.Threading.CancellationToken.None);
            }
            else{
                ViewModel.IsLocalUserProfileViewModel = false;
            }

            await ViewModel.RaisePropertyChanged("IsLocalUserProfileViewModel");

            // Subscribers must register with UserProfilePage as the sender type to receive this.
            MessagingCenter.Send<UserProfilePage>(this, "ChangeBorderMargin");
        }
    }
}
