/*
 * Fetches and lists anglers who are currently live, from the API, in pages of Take items at a Skip
 * offset. LoadData resets the offset and replaces the list for a permission level, and
 * LoadMoreDataCommand appends following pages. A notification listener subscribed at construction
 * reloads the list when a heartbeat reports that live anglers changed, for Public and FriendsOnly
 * feeds.
 */
using JalvoTro.Web.Api.Models.Heartbeat;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Style;
using PelraRio.Common.ViewModels.Profile;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System.Linq;
using System.Threading.Tasks;
using JalvoTro.Shared.Enums;
using MoreLinq;

namespace PelraRio.Common.ViewModels.Feed
{
    public class LiveRibbonViewModel : MvxViewModel
    {
        /// <summary>
        /// Starts false, so LoadMoreDataCommand cannot run before LoadData has been called.
        /// </summary>
        private bool _canExecuteLoadMoreLiveRibbonItems;
        private readonly MessageListener<NotificationsMessage> _notificationsMessageListener = new MessageListener<NotificationsMessage>();
        /// <summary>
        /// Page size. A page with fewer items than this disables further loading.
        /// </summary>
        private const int Take = 5;
        private JalvoTro.Shared.Enums.Permissions _feedType;
        private readonly ApiService _apiService = Mvx.IoCProvider.Resolve<ApiService>();
        private MvxObservableCollection<LiveAnglerViewModel> _liveAnglers = new MvxObservableCollection<LiveAnglerViewModel>();

        public ProfileImageType ProfileImageType { get; }

        public IPageColorPalette ColorPalette => Mvx.IoCProvider.Resolve<IAppColorPalette>().DefaultPagePalette;

        public IMvxAsyncCommand RefreshCommand => new MvxAsyncCommand(Refresh);

        public bool ShowLiveAnglers => LiveAnglers.Any();

        /// <summary>
        /// Number of anglers received since the last reset, used as the offset for the next page.
        /// </summary>
        private int Skip { get; set; }

        public MvxObservableCollection<LiveAnglerViewModel> LiveAnglers
        {
            get => _liveAnglers;
            // ShowLiveAnglers depends on the collection, so the setter raises it as well. Adding
            // to the existing collection bypasses this setter, which is why AddLiveRibbonItems
            // raises it itself.
            set
            {
                SetProperty(ref _liveAnglers, value);
                RaisePropertyChanged(nameof(ShowLiveAnglers));
            }
        }

        public LiveRibbonViewModel()
        {
            _notificationsMessageListener.Subscribe(OnNotificationsMessage);
        }

        private void OnNotificationsMessage(NotificationsMessage msg)
        {
            HeartbeatResponseModel.FeedUpdatesModel feedUpdate = msg.HeartbeatPulseInfo.FeedUpdates;

            // Feed types other than Public and FriendsOnly ignore the heartbeat refresh flag.
            switch (_feedType)
            {
                case Permissions.Public:
                case Permissions.FriendsOnly:
                    if (feedUpdate.ShouldRefreshLiveAnglers)
                    {
                        RefreshCommand.Execute();
                    }
                    break;
                default:
                    break;
            }
        }

        private async Task Refresh()
        {
             await LoadData(_feedType);
        }

        /// <summary>
        /// The order matters: reset Skip and store the feed type before fetching, because LoadNext
        /// reads both. The collection is replaced rather than cleared, so the setter notifies the
        /// view.
        /// </summary>
        public async Task LoadData(JalvoTro.Shared.Enums.Permissions feedType)
        {
            Skip = 0;
            _feedType = feedType;

            LiveAnglers = new MvxObservableCollection<LiveAnglerViewModel>();

            await LoadNext();

            CanExecuteLoadMoreLiveRibbonItems = true;
        }

        private async Task LoadNext()
        {
            // AddLiveRibbonItems is async void and is not awaited. Everything before its final
            // notification has already run when LoadNext returns.
            var liveRibbonItemResult = await _apiService.GetLiveAnglers(level: _feedType, skip: Skip, take: Take);

            AddLiveRibbonItems(liveRibbonItemResult);
        }

        /// <summary>
        /// A failed call leaves the list and Skip unchanged. Example: with Skip at 5, a page of 3
        /// adds three anglers, moves Skip to 8 and disables loading more. An empty page disables
        /// loading more and returns without touching the list.
        /// </summary>
        private async void AddLiveRibbonItems(ApiServiceResult<JalvoTro.Web.Api.Models.Profile.ProfileModel[]> liveRibbonItemResult)
        {
            if (liveRibbonItemResult.Failure) return;
            var liveRibbonItems = liveRibbonItemResult.Payload.SafeToArray();
            if (liveRibbonItems.Length < Take)
            {
                CanExecuteLoadMoreLiveRibbonItems = false;
            }

            if (!liveRibbonItems.Any()) return;
            Skip += liveRibbonItems.Length;

            foreach (var liveRibbonItem in liveRibbonItems)
            {
                // The live trip URL goes both to the profile image and to the angler entry.
                var profileImageViewModel = new ProfileImageViewModel(
                    liveRibbonItem.UserId,
                    liveRibbonItem.ProfilePhoto,
                    allowEdit: false,
                    ProfileImageType.FriendsList, 
                    liveRibbonItem.HasPro,
                    liveRibbonItem.LiveTripUrl);

                LiveAnglers.Add(new LiveAnglerViewModel(profileImageViewModel, liveRibbonItem.Handle, liveRibbonItem.LiveTripUrl));
            }

            await RaisePropertyChanged(() => ShowLiveAnglers);
        }

        /// <summary>
        /// Built anew on each read. Its can-execute check reads the flag at the time it is called.
        /// </summary>
        public IMvxAsyncCommand LoadMoreDataCommand => new MvxAsyncCommand(
            LoadNext,
            () => CanExecuteLoadMoreLiveRibbonItems);

        public bool CanExecuteLoadMoreLiveRibbonItems
        {
            get => _canExecuteLoadMoreLiveRibbonItems;
            set
            {
                SetProperty(ref _canExecuteLoadMoreLiveRibbonItems, value);
            }
        }
    }
}
