/*
 * One entry in the live ribbon. It holds an angler's profile image and a shortened handle, and
 * offers a command that opens their live trip URL in an embedded web view.
 */
using PelraRio.Common.Models.Navigation.Bundles;
using System.Threading.Tasks;
using PelraRio.Common.ViewModels.Profile;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;

namespace PelraRio.Common.ViewModels.Feed
{
    public class LiveAnglerViewModel
    {
        protected readonly IMvxNavigationService NavigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
        public ProfileImageViewModel ProfileImageViewModel { get; }
        public string Handle { get; }
        private string LiveTripUrl { get; }

        public IMvxAsyncCommand ViewLiveTripCommand => new MvxAsyncCommand(OpenLiveTrip);

        public LiveAnglerViewModel(ProfileImageViewModel profileImageViewModel, string handle, string liveTripUrl)
        {
            ProfileImageViewModel = profileImageViewModel;

            // Handles over 12 characters are cut to their first 12 plus "...", so a 15-character
            // handle becomes 15 characters: 12 plus the ellipsis. A null handle stays null.
            if (handle?.Length > 12)
            {
                Handle = handle?.Substring(0, 12) + "...";
            }
            else
            {
                Handle = handle;
            }

            LiveTripUrl = liveTripUrl;
        }

        private Task OpenLiveTrip()
        {
            // With a null or blank URL the command completes without navigating.
            if (string.IsNullOrWhiteSpace(LiveTripUrl)) return Task.CompletedTask;

            return NavigationService.Navigate<EmbeddedWebViewViewModel, EmbeddedWebViewBundle>(
                new EmbeddedWebViewBundle(LiveTripUrl, true));
        }
    }
}
