/*
 * Shows another user's profile by overriding the base profile hooks. Prepare stores the user id.
 * LoadProfileHeaderData fetches that user's public profile, caches it and builds the header from
 * it. LoadPublicLogbookStatistics then builds the statistics from that cached model. The live-trip
 * state and command only come into play when the API returns a friend profile with a non-blank
 * live trip URL.
 */
using JalvoTro.Web.Api.Models.Profile;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Media;
using PelraRio.Common.ViewModels.Profile.Header;
using PelraRio.Common.ViewModels.Profile.Stats;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels.Profile
{
    public class OtherUserProfileViewModel : BaseProfileViewModel, IMvxViewModel<string>
	{
        private PublicProfileModel _profileModelFromApi;
        private string _userId;
        /// <summary>
        /// This is null unless the fetched profile is actually a FriendProfileModel, so the
        /// live-trip features go through this cast rather than the base model.
        /// </summary>
        private FriendProfileModel _friendProfileModelFromApi => _profileModelFromApi as FriendProfileModel;

        protected override string UserId => _userId;

        public override string Title => _profileModelFromApi?.Handle ?? "";

        public string CoverPhotoPlaceholder =>
    "AnglrLogo";

        /// <summary>
        /// This is true only for a friend profile whose LiveTripUrl has non-whitespace text.
        /// </summary>
        protected override bool IsLive => !string.IsNullOrWhiteSpace(_friendProfileModelFromApi?.LiveTripUrl);

        /// <summary>
        /// Each read of this getter creates a new command instance.
        /// </summary>
        public IMvxAsyncCommand ViewLiveTripCommand => new MvxAsyncCommand(OpenLiveTrip);

        public override double StatusBarHeight { get; set; }

        public OtherUserProfileViewModel(MediaService mediaService,
            ChallengeDataService challengeDataService) : base(mediaService, challengeDataService)
        {
        }

        /// <summary>
        /// The id must be a Guid string, since LoadProfileHeaderData parses it with new Guid, which
        /// throws on null or malformed input.
        /// </summary>
        public void Prepare(string userId)
        {
            _userId = userId;
        }

        protected override async Task<UserProfileHeaderViewModel> LoadProfileHeaderData(CancellationToken cancelToken)
        {
            var userId = new Guid(_userId);
            var profileRequest = await ApiService.GetProfile(userId, cancelToken);

            // On failure, the header gets only the id and interactions. The cached model keeps its
            // previous value, which is null on a first load.
            if (profileRequest.Failure)
            {
                return new UserProfileHeaderViewModel(userId, null, null, false, false, null, null, null, null, PromptInteraction, SelectPhotoInteraction);
            }

            _profileModelFromApi = profileRequest.Payload;
            // The same model is kept in the base class property, so base logic sees what this
            // class fetched.
            ProfileModelFromApi = _profileModelFromApi;
            HasPro = _profileModelFromApi.HasPro;

            // N0 adds group separators and drops decimals, e.g. 1234 gives "1,234" under en-US.
            // Miles are rounded first with Math.Round's default to-even rule, so 12.5 becomes 12.
            return new UserProfileHeaderViewModel(userId,
                                                  _profileModelFromApi.FormattedFirstAndLastName,
                                                  _profileModelFromApi.Handle,
                                                  _profileModelFromApi.IsFriend,
                                                  HasPro,
                                                  _profileModelFromApi.LiveTripUrl,
                                                  _profileModelFromApi.ProfilePhoto,
                                                  _profileModelFromApi.BackgroundPhoto,
                                                  _profileModelFromApi.PendingRequest,
                                                  PromptInteraction,
                                                  SelectPhotoInteraction)
            {
                TripCount = _profileModelFromApi.Statistics.Trips.ToString("N0"),
                CatchesCount = _profileModelFromApi.Statistics.Catches.ToString("N0"),
                FriendsCount = _profileModelFromApi.Statistics.Friends,
                MilesCount = Math.Round(_profileModelFromApi.LogbookStatistics.DistanceMiles).ToString("N0"),
            };
        }

        private Task OpenLiveTrip()
        {
            var url = _friendProfileModelFromApi?.LiveTripUrl;
            // A non-friend profile or a blank URL makes the command complete without navigating.
            if (string.IsNullOrWhiteSpace(url)) return Task.CompletedTask;

            return NavigationService.Navigate<EmbeddedWebViewViewModel, EmbeddedWebViewBundle>(new EmbeddedWebViewBundle(url, true));
        }

        /// <summary>
        /// This reads the cached model without a null check, so it needs an earlier successful
        /// LoadProfileHeaderData. The trip history feeds two separate MonthlyHistoryViewModel
        /// instances, one for the profile and one for the stats view.
        /// </summary>
        protected override PublicLogbookStatisticsViewModel LoadPublicLogbookStatistics(CancellationToken cancelToken)
        {
            return new PublicLogbookStatisticsViewModel
            {
                RecentTripsByMonthForProfile = new MonthlyHistoryViewModel("Trip History", _profileModelFromApi.LogbookStatistics.RecentTripsByMonth, ActionSheetInteraction),
                RecentTripsByMonthForStats = new MonthlyHistoryViewModel("Trip History", _profileModelFromApi.LogbookStatistics.RecentTripsByMonth, ActionSheetInteraction),
                RecentCatchesByMonth = new MonthlyHistoryViewModel("Catch History", _profileModelFromApi.LogbookStatistics.RecentCatchesByMonth, ActionSheetInteraction),
                Catches = _profileModelFromApi.Statistics.Catches,
                Trips = _profileModelFromApi.Statistics.Trips,
                DistanceMiles = _profileModelFromApi.LogbookStatistics.DistanceMiles,
                SpeciesCount = _profileModelFromApi.LogbookStatistics.SpeciesCount,
                ChallengesAccepted = _profileModelFromApi.Statistics.Challenges,
                BadgesEarned = _profileModelFromApi.Statistics.Badges
            };
        }
    }
}
