/*
 * Shows one comment. The constructor copies the text and the author name and formats the
 * timestamp. It also makes a tap on the author's photo open that user's profile, which happens
 * only while the device has internet access.
 */
using System.Threading.Tasks;
using JalvoTro.Web.Api.Models.Feed;
using PelraRio.Common.ViewModels.Profile;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Xamarin.Essentials;

namespace PelraRio.Common.ViewModels.Common
{
    public class CommentsViewModel : MvxViewModel
    {
        protected readonly IMvxNavigationService NavigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();

        public string Text { get; set; }

        public string TimeStamp { get; set; }

        public string DisplayName { get; set; }

        public ProfileImageViewModel ProfileImageViewModel { get; set; }

        public MvxAsyncCommand ViewProfileCommand => new MvxAsyncCommand(ViewProfile);

        public bool HasNetworkAccess => Connectivity.NetworkAccess == NetworkAccess.Internet;


        public CommentsViewModel(CommentModel commentsModel, ProfileImageViewModel profileImageViewModel)
        {
            Text = commentsModel.Text;
            DisplayName = commentsModel.User.FormattedFirstAndLastName;
            // Formats with the current culture as abbreviated month, two-digit day and four-digit
            // year.
            TimeStamp = commentsModel.Timestamp.ToString("MMM dd, yyyy");
            ProfileImageViewModel = profileImageViewModel;
            // Hooking the photo's command here is what routes taps on the picture to ViewProfile.
            ProfileImageViewModel.ProfilePhotoSelectedCommand = ViewProfileCommand;
        }

        protected async Task ViewProfile()
        {
            // Taps made while offline are ignored; otherwise the profile screen receives the user
            // id as a string.
            if (HasNetworkAccess)
            {
                await NavigationService.Navigate<OtherUserProfileViewModel, string>(ProfileImageViewModel.UserId.ToString());
            }            
        }
    }
}
