/*
 * Backs the find-friends page with three angler groups: people you may know, a list of experts,
 * and search results. Initialize loads the experts group first and then the recommendations group.
 * Setting SearchText notifies the visibility bindings. From two characters on, it also restarts
 * SearchResults with a loader that queries the friends data service and marks answers to an
 * out-of-date query as "Stale Results". The recommendations group reads HideRecommendations
 * through a callback, so it hides whenever non-whitespace search text is present.
 */
using JalvoTro.Web.Api.Models.Profile;
using PelraRio.Common.Services.Data;
using MvvmCross.ViewModels;
using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels.Friends
{
    public class FindFriendViewModel : ViewModelBase
    {
        private readonly FriendsDataService _friendsDataService;

        public string Title => "Find Friends";

        public string SearchTextPlaceholder => "Search by name or username";
        public string ShareIcon => "share";

        private string _searchText;

        public string SearchText
        {
            get => _searchText;
            set
            {
                SetProperty(ref _searchText, value);
                // The recommendations group's HideGroup consults the callback, so views bound
                // through the group are told to read it again.
                RaisePropertyChanged(nameof(AnglersYouMayKnow));
                RaisePropertyChanged(nameof(HideRecommendations));
                RaisePropertyChanged(nameof(ShowRecommendations));

                // Needs at least two characters. For example, "a" only sets the waiting message
                // and leaves the previous results in place.
                if (!string.IsNullOrEmpty(_searchText) && _searchText.Length >= 2)
                {
                    // The returned task is not awaited, so the setter returns while the first page
                    // is still loading.
                    SearchResults.StartLoadingData(async (skip, take) =>
                        await _friendsDataService.SearchForAnglers(_searchText, skip, take).ContinueWith(t =>
                        {
                            // On a service failure, the group shows the no-results message and the
                            // failure is passed on unchanged, which ends this load without a
                            // retry.
                            if (t.Result.Failure)
                            {
                                SearchResults.NoAnglersMessage = "Sorry, no Anglers found";
                                return ServiceResult<ProfileModel[]>.IsFailure(t.Result);
                            }

                            // The payload echoes the query it answered. If the user has typed
                            // since, the field no longer matches and the result is reported as
                            // stale, which makes LoadMoreData fetch again. The lambda reads the
                            // field, not a copy, so the new fetch searches the latest text.
                            if (t.Result.Payload.SearchText != _searchText)
                                return ServiceResult<ProfileModel[]>.IsFailure("Stale Results");

                            return ServiceResult<ProfileModel[]>.IsSuccess(t.Result.Payload.Anglers);
                        }));
                }
                else SearchResults.NoAnglersMessage = "Searching, please wait...";
            }
        }

        /// <summary>
        /// Whitespace-only text keeps the recommendations visible.
        /// </summary>
        public bool HideRecommendations => !string.IsNullOrWhiteSpace(SearchText);
        public bool ShowRecommendations => !HideRecommendations;

        public AnglerGroupViewModel AnglersYouMayKnow { get; }

        public AnglerGroupViewModel ZaldevanExperts { get; }

        public AnglerGroupViewModel SearchResults { get; }

        public FindFriendViewModel(FriendsDataService friendsDataService)
        {
            _friendsDataService = friendsDataService;

            // Only this group gets the callback, so it alone hides while a search is shown.
            AnglersYouMayKnow = new AnglerGroupViewModel
            {
                Title = "Anglers you may know",
                NoAnglersMessage = "Searching for those Anglers you may know, please wait...",
                HideRecommendations = () => HideRecommendations,
                ProfileImageType = Profile.ProfileImageType.FindFriends
            };
            ZaldevanExperts = new AnglerGroupViewModel
            {
                Title = "ZALDEVAN Experts",
                NoAnglersMessage = "Loading the list of ZALDEVAN Experts, please wait...",
                ProfileImageType = Profile.ProfileImageType.FindFriends
            };
            // Pages 10 results at a time instead of the default 5.
            SearchResults = new AnglerGroupViewModel
            {
                Title = "Search Results",
                Take = 10,
                NoAnglersMessage = "Searching, no results found yet, please wait...",
                ProfileImageType = Profile.ProfileImageType.ShowMinimal,
            };
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // The loads run one after the other, so recommendations start only after the experts'
            // first page has finished.
            await ZaldevanExperts.StartLoadingData(async (skip, take) =>
                await _friendsDataService.GetZaldevanExperts(skip, take));

            await AnglersYouMayKnow.StartLoadingData(async (skip, take) =>
                await _friendsDataService.GetAnglersYouMayKnow(skip, take));
        }

        protected override void AppPaletteChanged(object sender, System.Type type)
        {
            base.AppPaletteChanged(sender, type);

            AnglersYouMayKnow.AppPaletteChanged();
            ZaldevanExperts.AppPaletteChanged();
            SearchResults.AppPaletteChanged();
        }
    }
}
