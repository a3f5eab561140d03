/*
 * Drives a paged feed list for one of three feed types. LoadData resets paging and the list, adds
 * an upsell banner to the public feed for users without a qualifying subscription, then fetches
 * the first page. LoadMoreDataCommand fetches later pages as long as the last page came back full.
 * Each fetched model becomes a trip, badge or challenge item view model, and items whose brand or
 * challenge lookup fails are dropped. Heartbeat notifications set HasNewFeed for the public feed,
 * and RefreshCommand clears that flag and reloads from the start.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JalvoTro.Shared.Enums;
using JalvoTro.Web.Api.Models.Feed;
using JalvoTro.Web.Api.Models.Heartbeat;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Data.Gear;
using PelraRio.Common.Style;
using PelraRio.Common.ViewModels.Challenges;
using PelraRio.Common.ViewModels.Profile;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.Common
{
    public class FeedControlsGroupViewModel : MvxViewModel
    {
        private readonly MessageListener<NotificationsMessage> _notificationsMessageListener = new MessageListener<NotificationsMessage>();
        private readonly ApiService _apiService = Mvx.IoCProvider.Resolve<ApiService>();
        private readonly ChallengeDataService _challengeDataService = Mvx.IoCProvider.Resolve<ChallengeDataService>();
        private readonly BrandDataService _brandDataService = Mvx.IoCProvider.Resolve<BrandDataService>();
        protected readonly IMvxNavigationService NavigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
        protected readonly SubscriptionDataService SubscriptionDataService = Mvx.IoCProvider.Resolve<SubscriptionDataService>();
        /// <summary>
        /// Built once in the constructor, so RaiseCanExecuteChanged in the CanLoadMore setter acts
        /// on the one instance this property returns. RefreshCommand, by contrast, is a new object
        /// on each read.
        /// </summary>
        private readonly IMvxAsyncCommand _loadMoreDataCommand;
        /// <summary>
        /// Timestamp of the oldest item on the first page. It is sent with every later page request
        /// until the next full reload sets it back to null.
        /// </summary>
        private DateTimeOffset? _startTime;
        private Guid? _userId;
        private FeedTypeEnum _feedType;
        private bool _canRefresh;
        private bool _canLoadMore;
        private const int Take = 5;
        private bool _isRefreshing;
        /// <summary>
        /// Stays true until the first load finishes, even a failed one. After that, the public
        /// LoadData only records the feed type and user id, and reloading goes through
        /// RefreshCommand.
        /// </summary>
        public bool IsFeedLoadingFirstTime = true;
        public bool _hasNewFeed;
        public MvxObservableCollection<FeedItemViewModel> FeedItemViewModels { get; } = new MvxObservableCollection<FeedItemViewModel>();
        public IPageColorPalette ColorPalette => Mvx.IoCProvider.Resolve<IAppColorPalette>().DefaultPagePalette;

        public FeedControlsGroupViewModel()
        {
            _loadMoreDataCommand = new MvxAsyncCommand(LoadNext, () => CanLoadMore);
            _notificationsMessageListener.Subscribe(OnNotificationsMessage);
        }

        private void OnNotificationsMessage(NotificationsMessage msg)
        {
            HeartbeatResponseModel.FeedUpdatesModel feedUpdates = msg.HeartbeatPulseInfo.FeedUpdates;

            // Only the public (All) feed reacts to heartbeat updates; Friends and Profile feeds
            // ignore them.
            switch (_feedType)
            {
                case FeedTypeEnum.All:
                    if (feedUpdates.NewAllFeedPosts)
                    {
                        HasNewFeed = true;
                    }
                    break;
                default:
                    break;
            }
        }

        public bool CanRefresh
        {
            get => _canRefresh;
            set => SetProperty(ref _canRefresh, value);
        }

        public bool CanLoadMore
        {
            get => _canLoadMore;
            set
            {
                // Raising CanExecuteChanged after the value changes makes the LoadMoreDataCommand
                // predicate, which reads CanLoadMore, get re-queried.
                SetProperty(ref _canLoadMore, value);
                LoadMoreDataCommand.RaiseCanExecuteChanged();
            }
        }

        private int Skip { get; set; }

        public IMvxAsyncCommand RefreshCommand => new MvxAsyncCommand(Refresh);

        public IMvxAsyncCommand LoadMoreDataCommand => _loadMoreDataCommand;

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

        /// <summary>
        /// Null until the first public-feed load works out the subscription. The answer is then
        /// kept for this view model's lifetime, so later refreshes reuse it.
        /// </summary>
        private bool? HasPro
        {
            get;
            set;
        }

        public async Task LoadData(FeedTypeEnum feedType, Guid? userId = null)
        {
            _feedType = feedType;
            _userId = userId;

            if (IsFeedLoadingFirstTime)
            {
                await LoadData();
            }
        }

        private async Task Refresh()
        {
            HasNewFeed = false;
            await LoadData();
        }

        private async Task LoadData()
        {
            try
            {
                // Load-more is blocked through its command predicate while paging restarts from
                // Skip 0 with no start time. CanRefresh stays false until the finally block.
                CanRefresh = false;
                CanLoadMore = false;
                Skip = 0;
                _startTime = null;
                FeedItemViewModels.Clear();

                if (_feedType == FeedTypeEnum.All)
                {
                    if (!HasPro.HasValue)
                    {
                        // A cached subscription of None triggers a fetch from the service before
                        // the check; any other cached value is checked as is.
                        var (currentSubscription, _) = SubscriptionDataService.GetCachedSubscription();

                        if (currentSubscription == MapSubscription.None)
                        {
                            await SubscriptionDataService.GetSubscription();
                        }

                        HasPro = SubscriptionDataService.IsSubscriptionPurchased(
                                    MapSubscription.Elite | MapSubscription.ZaldevanPro | MapSubscription.Monthly | MapSubscription.Yearly);

                    }

                    // The banner shows when HasPro is false or still null. It is added before any
                    // feed item, so it sits first in the list and on its own makes HasData true.
                    if (HasPro != true)
                    {
                        var proBanner = new ZaldevanProUpsellBannerItemViewModel();
                        FeedItemViewModels.Add(proBanner);
                    }
                }
                await LoadNext();
            }
            finally
            {
                // The finally block runs even if a fetch throws, so IsRefreshing is cleared,
                // HasData is re-raised and CanRefresh is set back to true.
                IsFeedLoadingFirstTime = false;
                IsRefreshing = false;
                await RaisePropertyChanged(nameof(HasData));
                CanRefresh = true;
            }
        }

        public bool HasData => FeedItemViewModels?.Any() == true;

        public bool HasNewFeed
        {
            get => _hasNewFeed;
            set => SetProperty(ref _hasNewFeed, value);
        }

        private async Task LoadNext()
        {
            switch (_feedType)
            {
                case FeedTypeEnum.All:
                    AddFeedItems(await _apiService.GetFeedItems(Permissions.Public, _startTime, Skip, Take));
                    break;
                case FeedTypeEnum.Friends:
                    AddFeedItems(await _apiService.GetFeedItems(Permissions.FriendsOnly, _startTime, Skip, Take));
                    break;
                case FeedTypeEnum.Profile:
                    // Profile feeds need a user id: _userId.Value throws InvalidOperationException
                    // when LoadData was given none, which is also the case if the commands run
                    // before LoadData.
                    AddFeedItems(await _apiService.GetProfileFeedItems(_userId.Value, _startTime, Skip, Take));
                    break;

            }

            await RaisePropertyChanged(nameof(HasData));
        }

        private void AddFeedItems(ApiServiceResult<FeedItemModel[]> feedItemResult)
        {
            // On a failed request nothing changes. CanLoadMore keeps its prior value, so after a
            // reset it stays false, and after a full page it stays true and allows another
            // attempt.
            if (feedItemResult.Failure)
                return;

            var feedItems = feedItemResult.Payload.SafeToArray();
            // Example with Take 5: a page of 5 keeps paging on, while a page of 3 or an empty page
            // turns it off.
            CanLoadMore = feedItems.Length == Take;

            if (!feedItems.Any())
                return;

            // Skip counts every returned model, including ones dropped below for a failed lookup
            // or an unhandled type, so the next request starts after all of them. Two full pages
            // and then a page of 3 give Skip values of 5, 10 and 13.
            Skip += feedItems.Length;

            if (!_startTime.HasValue)
            {
                _startTime = feedItems.Min(fi => fi.Timestamp);
            }

            foreach (var feedIt in feedItems)
            {
                var profilePicImageViewModel = new ProfileImageViewModel(feedIt.User.UserId, feedIt.User.ProfilePhoto, false,
                    ProfileImageType.ShowMinimal, feedIt.User.HasPro, feedIt.User.LiveTripUrl);

                var userName = feedIt.User.FormattedFirstAndLastName;

                if (string.IsNullOrWhiteSpace(userName))
                {
                    // If "FirstName LastName" is empty, use Handle
                    userName = feedIt.User.Handle;
                }

                switch (feedIt?.Type)
                {
                    case FeedItemTypeEnum.Trip:
                        var tripFeedItemViewModel = new TripFeedItemViewModel((TripFeedItemModel)feedIt, profilePicImageViewModel, userName, _feedType);
                        // Not awaited, so the item is added before its initialisation finishes.
                        _ = tripFeedItemViewModel.InitializeChildViewModel();
                        FeedItemViewModels.Add(tripFeedItemViewModel);
                        break;

                    case FeedItemTypeEnum.BadgeEarned:
                        var badgeEarnedFeedItem = (BadgeEarnedFeedItemModel)feedIt;
                        // The brand comes from BrandDataService by the model's BrandId; if that
                        // lookup fails, the badge item is skipped.
                        var brandResult = _brandDataService.Get((int)badgeEarnedFeedItem.BrandId);
                        if (brandResult.Success)
                        {
                            var brand = brandResult.Payload;
                            var badgeEarnedFeedItemViewModel = new BadgeEarnedFeedItemViewModel(badgeEarnedFeedItem, profilePicImageViewModel, userName, brand, _feedType);
                            FeedItemViewModels.Add(badgeEarnedFeedItemViewModel);
                        }
                        break;

                    case FeedItemTypeEnum.ChallengeAccepted:
                        // EntityId serves as the challenge id here; a failed lookup skips the
                        // item, the same as in the completed case below.
                        var acceptChallengeResponse = _challengeDataService.GetChallengeDetails((int)feedIt.EntityId);
                        if (acceptChallengeResponse.Success)
                        {
                            var challenge = acceptChallengeResponse.Payload;
                            var challengesFeedItemViewModelAccepted = new ChallengesFeedItemViewModel($"Accepted the {challenge.Name}", profilePicImageViewModel, feedIt, userName, challenge, _feedType);
                            _ = challengesFeedItemViewModelAccepted.InitializeChildViewModel();
                            FeedItemViewModels.Add(challengesFeedItemViewModelAccepted);
                        }
                        break;

                    case FeedItemTypeEnum.ChallengeCompleted:
                        var challengeResponse = _challengeDataService.GetChallengeDetails((int)feedIt.EntityId);
                        if (challengeResponse.Success)
                        {
                            var challenge = challengeResponse.Payload;
                            var challengesFeedItemViewModelCompleted = new ChallengesFeedItemViewModel($"Completed the {challenge.Name}", profilePicImageViewModel, feedIt, userName, challenge, _feedType);
                            _ = challengesFeedItemViewModelCompleted.InitializeChildViewModel();
                            FeedItemViewModels.Add(challengesFeedItemViewModelCompleted);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Profile requests one user's items by user id, All requests Public items, and Friends
        /// requests FriendsOnly items.
        /// </summary>
        public enum FeedTypeEnum
        {
            Profile,
            All,
            Friends
        }
    }
}
