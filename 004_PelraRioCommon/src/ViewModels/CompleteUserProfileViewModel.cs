/*
 * Reuses the profile editor for a new user's first setup. The constructor switches it to new-user
 * mode and marks that the user must complete the profile. After a successful save it clears that
 * mark and opens the feed; on iOS it opens the main view first. The base save result is passed
 * back unchanged.
 */
using System.Threading.Tasks;
using PelraRio.Common.ViewModels.Feed;
using PelraRio.Common.ViewModels.Profile;
using MvvmCross.ViewModels;
using Xamarin.Essentials;

namespace PelraRio.Common.ViewModels
{
    public class CompleteUserProfileViewModel : EditUserProfileViewModel
    {
        public override string Title => "Setup Profile";

        public override string SaveButtonTitle => "Finish";

        public CompleteUserProfileViewModel()
        {
            EditMode = UserProfileEditMode.NewUser;
            
            LoginManager.SetUserMustGoToProfile();
        }
        
        public override async Task<bool> SaveData()
        {
            var bProfileSaved = await base.SaveData();

            // If the save fails, the must-go-to-profile mark stays set and no navigation happens.
            if (bProfileSaved)
            {
                LoginManager.ClearUserMustGoToProfile();
                //Actually need to goto main view controller then the feed. Otherwise ViewController gets totally bungled up.
                
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    await NavigationService.Navigate<MainViewModel>();
                    await NavigationService.Navigate<FeedViewModel>();
                }
                else
                    await NavigationService.Navigate<FeedViewModel>();
            }

            return bProfileSaved;
        }
    }
}
