/*
 * Base for profile screens. It shows the profile only after local storage reports that both the
 * initial gear sync and the initial challenge sync have finished. Until then, ShowSyncBlocker and
 * SyncBlockerViewModel show a placeholder, and a SyncMessage subscription rechecks sync on each
 * message. Once both are done, subclasses load the header and public logbook statistics through
 * the abstract loaders, and five profile bar items are built from them. Lifecycle overrides manage
 * the Loading flag, re-subscribe to sync messages on later appearances, and attach and detach a
 * connectivity handler. Navigation commands take the user id and relationship flags from the
 * loaded header.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using JalvoTro.Web.Api.Models.Profile;
using PelraRio.Common.Models.Domain.ThemedExperiences;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Media;
using PelraRio.Common.Services.Sync;
using PelraRio.Common.ViewModels.AnglrVision;
using PelraRio.Common.ViewModels.Badges;
using PelraRio.Common.ViewModels.Feed;
using PelraRio.Common.ViewModels.Friends;
using PelraRio.Common.ViewModels.Profile.Badges;
using PelraRio.Common.ViewModels.Profile.Challenges;
using PelraRio.Common.ViewModels.Profile.Feed;
using PelraRio.Common.ViewModels.Profile.Header;
using PelraRio.Common.ViewModels.Profile.Stats;
using PelraRio.Common.ViewModels.Settings;
using PelraRio.Domain;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using MvxCommand = MvvmCross.Commands.MvxCommand;

namespace PelraRio.Common.ViewModels.Profile
{
    /// <summary>
    /// Subclasses supply the title, status bar height, user id and the two loaders; this class
    /// decides when those loaders run.
    /// </summary>
    public abstract class BaseProfileViewModel : ViewModelBase
    {
        private bool _showNotificationIcon;

        protected MediaService MediaService;
        protected readonly ChallengeDataService _challengeDataService;
        protected TripHistoryGraphViewModel _tripHistoryGraphViewModel;
        private UserProfileHeaderViewModel _userProfileHeaderViewModel;
        private PublicProfileModel _profileModelFromApi;
        private ChallengesViewModel _challengesViewModel;
        private UserBadgesViewModel _userBadgesViewModel;
        private ActivitiesViewModel _activityViewModel;
        private LogbookStatisticsViewModel _logbookStatisticsViewModel;
        private PublicLogbookStatisticsViewModel _publicLogbookStatisticsViewModel;
        
        /// <summary>
        /// Both sync flags start false, so SyncComplete is false until CheckSyncComplete finds both
        /// syncs done.
        /// </summary>
        private bool _initialGearSyncIsComplete;
        private bool _initialChallengeSyncIsComplete;
        private ProfileBarViewModel _activitiesViewModel;
        private ProfileBarViewModel _friendViewModel;
        private ProfileBarViewModel _statsViewModel;
        private ProfileBarViewModel _challengeViewModel;
        private ProfileBarViewModel _badgesViewModel;

        /// <summary>
        /// Resolved from the IoC container when the field initializers run, before the constructor
        /// body.
        /// </summary>
        protected readonly NotificationState _notificationState = Mvx.IoCProvider.Resolve<NotificationState>();
        private readonly MessageListener<SyncMessage> _syncMessageListener = new MessageListener<SyncMessage>();
        
        public BaseProfileViewModel(MediaService mediaService, ChallengeDataService challengeDataService)
        {
            MediaService = mediaService;
            _challengeDataService = challengeDataService;
        }

        /// <summary>
        /// Clears the notification indicator, records in the shared state that notifications were
        /// viewed, and copies the refreshed icon flag before navigating. This way the icon is
        /// already cleared when the user comes back.
        /// </summary>
        private async Task ShowNotifications()
        {
            MessagingCenter.Send(this, "ClearNotificationsIndicator");
            _notificationState.NotificationsViewShown();
            ShowNotificationIcon = _notificationState.ShowNotificationIcon;
            await this.ShowViewModelAsync<NotificationsViewModel>();
        }
        
        public abstract string Title { get; }

        public abstract double StatusBarHeight { get; set; }

        /// <summary>
        /// Loading is raised first so the page shows busy during the base initialization and the
        /// sync check.
        /// </summary>
        public override async Task Initialize()
        {
            Loading = true;
            await base.Initialize();
            
            if (!CanLoadProfileData())
            {
                // Sync is not done yet, so loading waits for HandleSyncMessage; Loading stays true
                // until that load ends.
                _syncMessageListener.Subscribe( HandleSyncMessage );
            }
            else
            {
                // Loading is tied to the view-destroyed token. If it is cancelled, the header or
                // statistics may still be null, and the check below keeps SetupProfileBarItems
                // from dereferencing them.
                await LoadAllProfileData(ViewDestroyedCancellationTokenSource.Token);
                if (UserProfileHeaderViewModel != null && PublicLogbookStatisticsViewModel != null)
                {
                    SetupProfileBarItems();
                }
            }

            ShowNotificationIcon = _notificationState.ShowNotificationIcon;
        }

        /// <summary>
        /// Counts ViewAppearing calls, so the first appearance can be handled apart from returns to
        /// the page.
        /// </summary>
        private int _appeared = 0;

        /// <summary>
        /// From the second appearance on, if sync is still incomplete, it subscribes again
        /// (ViewDisappearing unsubscribed) and calls HandleSyncMessage(null) to recheck at once. On
        /// the first appearance (_appeared == 1), the finally block leaves Loading true for
        /// Initialize or the iOS ViewAppeared to clear.
        /// </summary>
        public override void ViewAppearing()
        {
            try
            {
                base.ViewAppearing();
                Loading = true;
                _appeared++;
                if (_appeared > 1 && !SyncComplete)
                {
                    _syncMessageListener.Subscribe( HandleSyncMessage );
                    HandleSyncMessage(null);
                }
                // Added here and removed in ViewDisappearing, so each appear and disappear pair
                // leaves one handler at most.
                Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
                ActivitiesViewModel?.ConnectivityChanged();
            }
            finally
            {
                if (_appeared > 1)
                {
                    Loading = false;
                }
            }
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // On iOS only, the first appearance clears the busy state once the view is shown.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                if (_appeared == 1)
                {
                    Loading = false;
                }
            }
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            // This stops waiting for sync once the view goes away. If the view disappeared before
            // sync completed, a later appearance subscribes again.
            _syncMessageListener.Unsubscribe();
            Loading = false;
            Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
        }

        private async void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // Returns without action when no activities view model has been set.
            if(ActivitiesViewModel is null || !(ActivitiesViewModel is ActivitiesViewModel)) return;
            await ActivitiesViewModel.ConnectivityChanged();
        }

        #region Loading
        private bool _loading = true;
        public bool Loading { get => _loading; set => SetProperty(ref _loading, value); }
        
        /// <summary>
        /// Computed from the two sync flags, so each flag's setter raises this property's change.
        /// </summary>
        public bool ShowSyncBlocker => !SyncComplete;
        /// <summary>
        /// Virtual, so a subclass can change what counts as ready to load.
        /// </summary>
        protected virtual bool SyncComplete => InitialGearSyncIsComplete && InitialChallengeSyncIsComplete;

        private bool InitialGearSyncIsComplete
        {
            get => _initialGearSyncIsComplete;
            set
            {
                SetProperty(ref _initialGearSyncIsComplete, value);
                RaisePropertyChanged(nameof(ShowSyncBlocker));
            }
        }

        private bool InitialChallengeSyncIsComplete
        {
            get => _initialChallengeSyncIsComplete;
            set
            {
                SetProperty(ref _initialChallengeSyncIsComplete, value);
                RaisePropertyChanged(nameof(ShowSyncBlocker));
            }
        }
        
        /// <summary>
        /// The message content is not used; each message only triggers a recheck. On the first
        /// complete check it unsubscribes and loads with CancellationToken.None, so this load is
        /// not tied to the view's cancellation token.
        /// </summary>
        private async void HandleSyncMessage(SyncMessage message)
        {
            CheckSyncComplete();

            if (!SyncComplete) return;
            
            _syncMessageListener.Unsubscribe();
            Loading = true;
            await LoadAllProfileData(CancellationToken.None);
        }

        /// <summary>
        /// A failed lookup counts as incomplete: a flag is true only when the call succeeds and its
        /// payload is true.
        /// </summary>
        protected virtual void CheckSyncComplete()
        {
            var initialGearComplete = LocalDataService.InitialGearSyncCompleted();
            InitialGearSyncIsComplete = initialGearComplete.Success && initialGearComplete.Payload;
            
            var initialChallengeComplete = LocalDataService.InitialChallengeSyncCompleted();
            InitialChallengeSyncIsComplete = initialChallengeComplete.Success && initialChallengeComplete.Payload;
        }

        /// <summary>
        /// Storage is queried only while SyncComplete is false; once both flags are true, later
        /// calls return without a lookup.
        /// </summary>
        protected bool CanLoadProfileData()
        {
            if (!SyncComplete)
            {
                CheckSyncComplete();
            }
            
            return SyncComplete;
        }

        /// <summary>
        /// The header is loaded with the caller's token and its child view model initialized before
        /// the statistics are loaded. Cancellation is swallowed, and the finally block clears
        /// Loading even when sync was not ready and nothing was loaded.
        /// </summary>
        protected virtual async Task LoadAllProfileData(CancellationToken cancelToken)
        {
            try
            {
                var canLoadProfile = CanLoadProfileData();
                
                if (canLoadProfile)
                {
                    UserProfileHeaderViewModel = await LoadProfileHeaderData(cancelToken);
                    await UserProfileHeaderViewModel.InitializeChildViewModel();

                    // The statistics loader is handed CancellationToken.None rather than the
                    // caller's token.
                    PublicLogbookStatisticsViewModel = LoadPublicLogbookStatistics(CancellationToken.None);
                    
                    SetupProfileBarItems();
                }
            }
            catch (OperationCanceledException)
            {
                //Do nothing, we probably closed the viewModel and important stuff got cancelled
            }
            finally
            {
                Loading = false;
            }
        }
        #endregion
        
        protected abstract Task<UserProfileHeaderViewModel> LoadProfileHeaderData(CancellationToken cancelToken);

        protected abstract PublicLogbookStatisticsViewModel LoadPublicLogbookStatistics(CancellationToken cancelToken);

        protected abstract string UserId { get; }

        #region TabData
        
        public bool ShowNotificationIcon { get=> _showNotificationIcon; set=> SetProperty(ref _showNotificationIcon, value); }

        public IMvxAsyncCommand NotificationsSelectedCommand => new MvxAsyncCommand(ShowNotifications);
        
        public TripHistoryGraphViewModel TripHistoryGraphViewModel { get => _tripHistoryGraphViewModel;
            set => SetProperty(ref _tripHistoryGraphViewModel, value); }
        public UserProfileHeaderViewModel UserProfileHeaderViewModel { get => _userProfileHeaderViewModel;
            set => SetProperty(ref _userProfileHeaderViewModel, value); }
        public PublicProfileModel ProfileModelFromApi { get => _profileModelFromApi; set => SetProperty(ref _profileModelFromApi, value);}

        public ChallengesViewModel ChallengesViewModel { get => _challengesViewModel;
            set => SetProperty(ref _challengesViewModel, value); }
        public UserBadgesViewModel UserBadgesViewModel { get => _userBadgesViewModel;
            set => SetProperty(ref _userBadgesViewModel, value); }
        public ActivitiesViewModel ActivitiesViewModel { get => _activityViewModel;
            set => SetProperty(ref _activityViewModel, value); }
        public LogbookStatisticsViewModel LogbookStatisticsViewModel { get => _logbookStatisticsViewModel;
            set => SetProperty(ref _logbookStatisticsViewModel, value); }
        public PublicLogbookStatisticsViewModel PublicLogbookStatisticsViewModel { get => _publicLogbookStatisticsViewModel;
            set => SetProperty(ref _publicLogbookStatisticsViewModel, value); }
        
        /// <summary>
        /// A new placeholder is built on every read, and the setter ignores any value given.
        /// </summary>
        public EmptyProfileStateViewModel SyncBlockerViewModel
        {
            get => new EmptyProfileStateViewModel
            {
                Icon = "cloud-download",
                IconIsFontAsset = true,
                Title = "Hang Tight!",
                Content = "Syncing profile information"
            };
            set { }
        }

        #endregion TabData

        public bool IsLocalUserProfileViewModel { get; set; } 
        protected virtual bool CanEditData => false;
        protected virtual bool IsLive => false;
        protected virtual bool HasPro { get; set; }

        #region Helper ViewModels
        
        /// <summary>
        /// Subclasses override this to add items; the default is an empty array.
        /// </summary>
        protected virtual MvxViewModel[] AdditionalProfileItemViewModels() => new MvxViewModel[0];

        #endregion Helper ViewModels
        
        /// <summary>
        /// This and the other command properties build a new command object on every read.
        /// </summary>
        public IMvxAsyncCommand SettingsCommand => new MvxAsyncCommand(ShowViewModelAsync<SettingsViewModel>);
        
        public IMvxAsyncCommand<NestedCollectionItemViewModel<UserBadge>> BadgeTappedCommand => new MvxAsyncCommand<NestedCollectionItemViewModel<UserBadge>>(item =>
        {
            // Wraps the tapped badge in a one-entry dictionary that pairs it with the themed
            // experience for its brand.
            var bundle = new BadgeEarnedBundle(new Dictionary<UserBadge, ThemedExperienceData>
            {
                { item.Item, ThemedExperienceData.ThemedExperienceForBrand(item.Item.Brand) }
            }, false);
            return ShowViewModelAsync<BadgeEarnedViewModel, BadgeEarnedBundle>(bundle);
        });
        
        public IMvxAsyncCommand BackTrackCommand => new MvxAsyncCommand(ShowViewModelAsync<AnglrVisionIntroViewModel>);

        public IMvxAsyncCommand ShowActivitiesCommand => new MvxAsyncCommand(ShowActivitiesView);
        public IMvxAsyncCommand ShowStatsCommand => new MvxAsyncCommand(ShowStatsView);
        public IMvxAsyncCommand ShowChallengesCommand => new MvxAsyncCommand(ShowChallengesView);
        public IMvxAsyncCommand ShowBadgesCommand => new MvxAsyncCommand(ShowBadgesView);
        public IMvxAsyncCommand AddFriendCommand =>
            new MvxAsyncCommand(() => ShowAddFriendView());

        private Task ShowAddFriendView()
        {
            return Task.CompletedTask;
        }
        
        /// <summary>
        /// This and the three handlers below read UserProfileHeaderViewModel directly, so they need
        /// the profile data to have been loaded first.
        /// </summary>
        private async Task ShowActivitiesView()
        {
            var p = new BaseProfileChildViewModel.Params(UserProfileHeaderViewModel.UserId,
                UserProfileHeaderViewModel.IsSelf, UserProfileHeaderViewModel.IsFriend,UserProfileHeaderViewModel.DisplayName);
            await this.ShowViewModelAsync<ActivitiesViewModel, BaseProfileChildViewModel.Params>(p);
        }

        private async Task ShowStatsView()
        {
            var p = new LogbookStatisticsViewModel.Params(UserProfileHeaderViewModel.UserId,
                UserProfileHeaderViewModel.IsSelf, UserProfileHeaderViewModel.IsFriend,UserProfileHeaderViewModel.DisplayName, 
                ProfileModelFromApi);
            await this.ShowViewModelAsync<LogbookStatisticsViewModel, LogbookStatisticsViewModel.Params>(p);
        }
        private async Task ShowChallengesView()
        {
            var p = new BaseProfileChildViewModel.Params(UserProfileHeaderViewModel.UserId,
                UserProfileHeaderViewModel.IsSelf, UserProfileHeaderViewModel.IsFriend, UserProfileHeaderViewModel.DisplayName);
            await this.ShowViewModelAsync<ChallengesViewModel, BaseProfileChildViewModel.Params>(p);
        }
        private async Task ShowBadgesView()
        {
            // Uses ?., so a null ProfileModelFromApi passes null badges instead of throwing.
            var p = new UserBadgesViewModel.Params(UserProfileHeaderViewModel.UserId,
                UserProfileHeaderViewModel.IsSelf, UserProfileHeaderViewModel.IsFriend,
                UserProfileHeaderViewModel.DisplayName, ProfileModelFromApi?.Badges);
            await this.ShowViewModelAsync<UserBadgesViewModel, UserBadgesViewModel.Params>(p);
        }
        /// <summary>
        /// Needs both the header and the public statistics to be set. The Friends, Challenges and
        /// Badges bars show counts taken from them, and Activities and Stats pass null instead. The
        /// Friends bar reuses the header's own see-all-friends command.
        /// </summary>
        private void SetupProfileBarItems()
        {
            ActivityViewModel =  new ProfileBarViewModel("Activities", null, ShowActivitiesCommand, "List", false);
            FriendViewModel = new ProfileBarViewModel("Friends", UserProfileHeaderViewModel.FriendsCount, UserProfileHeaderViewModel.SeeAllFriendsCommand, "Users", true);
            StatsViewModel = new ProfileBarViewModel("Stats", null, ShowStatsCommand, "chart-pie", false); 
            ChallengeViewModel = new ProfileBarViewModel("Challenges", _publicLogbookStatisticsViewModel.ChallengesAccepted, ShowChallengesCommand, "Trophy", true); 
            BadgesViewModel =  new ProfileBarViewModel("Badges", _publicLogbookStatisticsViewModel.BadgesEarned, ShowBadgesCommand, "badge-check", true); 
        }
        
        /// <summary>
        /// Each bar property raises a change when it is replaced, so the view rebinds once loading
        /// rebuilds the items.
        /// </summary>
        public ProfileBarViewModel ActivityViewModel { get=> _activitiesViewModel; set=> SetProperty(ref _activitiesViewModel, value); }
        public ProfileBarViewModel FriendViewModel { get=> _friendViewModel; set=> SetProperty(ref _friendViewModel, value); }
        public ProfileBarViewModel StatsViewModel { get=> _statsViewModel; set=> SetProperty(ref _statsViewModel, value); }
        public ProfileBarViewModel ChallengeViewModel { get=> _challengeViewModel; set=> SetProperty(ref _challengeViewModel, value); }
        public ProfileBarViewModel BadgesViewModel { get=> _badgesViewModel; set=> SetProperty(ref _badgesViewModel, value); }
    }
}
