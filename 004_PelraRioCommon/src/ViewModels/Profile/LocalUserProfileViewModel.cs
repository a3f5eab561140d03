/*
 * Drives the signed-in user's own profile screen. It builds the header figures (trips, catches,
 * rounded miles, friend count, subscription flag) and the logbook statistics from local data
 * services. The header view model is created once by LoadProfileHeaderData, and RefreshProfileData
 * then updates that same instance in place on later loads. The lifecycle hooks run in order:
 * Initialize registers the push token, ViewAppearing syncs the photos and starts loading,
 * ViewAppeared listens for notification messages and may ask for notification permission, and
 * ViewDisappearing stops listening. SyncComplete needs both the base flag and a locally stored
 * flag that marks the initial profile sync as done.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PelraRio.Common.Extensions;
using PelraRio.Common.Models;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Media;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ViewModels.Profile.Header;
using PelraRio.Common.ViewModels.Profile.Stats;
using PelraRio.Domain;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Nito.AsyncEx;
using Wellaro.LogicCommand;
using Plugin.Permissions;

namespace PelraRio.Common.ViewModels.Profile
{
    public class LocalUserProfileViewModel : BaseProfileViewModel
    {
        /// <summary>
        /// Nested structs serve only as namespaces for setting-key constants, so a key reads as
        /// SettingsKeys.Notifications.DontAsk.
        /// </summary>
        private struct SettingsKeys
        {
            public struct Notifications
            {
                /// <summary>
                /// Key for the persisted "don't ask again" choice; its value is written by
                /// NotificationSettingsPrompt and read by SetupPushNotificationConfiguration.
                /// </summary>
                public const string DontAsk = "DontRequestNotificationPermission";
            }
        }
        #region Properties

        private readonly FriendsDataService _friendsDataService;
        private readonly INotificationService _notificationService;
        private bool _pendingFriendRequest;

        public override string Title { get; } = "My Profile";

        /// <summary>
        /// The profile shown is always the logged-in user's, so the id comes from LoginManager
        /// rather than from navigation parameters.
        /// </summary>
        protected override string UserId => LoginManager.UserId;

        /// <summary>
        /// Returns a new instance on every read, so bindings that re-read it get a fresh object
        /// each time.
        /// </summary>
        public EmptyProfileStateViewModel EmptyStateViewModel => new EmptyProfileStateViewModel
        {
            Icon = "popuplar_tackle_empty_state",
            IntroText = "Hang Tight!",
            Content = "We're syncing down your profile information."
        };

        /// <summary>
        /// Subscribed in ViewAppeared and unsubscribed in ViewDisappearing, so notification
        /// messages are handled only while the view is on screen.
        /// </summary>
        private readonly MessageListener<NotificationsMessage> _notificationsMessageListener = new MessageListener<NotificationsMessage>();

        /// <summary>
        /// Resolved from the IoC container when the field is initialised, which happens before the
        /// constructor body runs.
        /// </summary>
        protected readonly UserBadgeDataService UserBadgeDataService = Mvx.IoCProvider.Resolve<UserBadgeDataService>();

        /// <summary>
        /// Backing field for InitialProfileDataSyncComplete; starts false, so SyncComplete is false
        /// until CheckSyncComplete finds the stored flag.
        /// </summary>
        private bool _initialProfileDataSyncComplete = false;

        #endregion

        #region Constructor

        public LocalUserProfileViewModel(
            MediaService mediaService,
            FriendsDataService friendsDataService,
            ChallengeDataService challengeDataService,
            INotificationService notificationService)
            : base(mediaService, challengeDataService)
        {
            _friendsDataService = friendsDataService;
            _notificationService = notificationService;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The message payload is ignored; the icon state is re-read from the shared notification
        /// state whenever any notification message arrives.
        /// </summary>
        private void OnNotificationsMessage(NotificationsMessage msg)
        {
            ShowNotificationIcon = _notificationState.ShowNotificationIcon;
        }

        /// <summary>
        /// Decides whether to prompt for notifications: it returns early if permission is already
        /// authorized or if the user chose not to be asked again. Callers do not await it, because
        /// it is async void.
        /// </summary>
        private async void SetupPushNotificationConfiguration()
        {
            var Authorized = await _notificationService.GetAuthorization() == NotificationAuthorization.Authorized;
            if (Authorized) return;

            var dontAskResult = LocalDataService.GetSetting(SettingsKeys.Notifications.DontAsk);
            // All three checks must pass before skipping the prompt. A failed lookup or a blank
            // value still leads to the prompt. The only value written in this class is
            // true.ToString() ("True"), which bool.Parse reads back as true.
            if (dontAskResult.Success
                && !string.IsNullOrWhiteSpace(dontAskResult.Payload)
                && bool.Parse(dontAskResult.Payload))
                return;

            NotificationSettingsPrompt();
        }

        /// <summary>
        /// Shows a three-way prompt. "Yes" requests permission, "No, Don't Ask Again" stores the
        /// opt-out, and "Maybe Later" (or any other result) does nothing, so the prompt can appear
        /// again on a later call.
        /// </summary>
        private async void NotificationSettingsPrompt()
        {
            // Platforms that report no permission requirement never see the prompt.
            if (!_notificationService.PermissionRequired)
                return;

            var choice = await ShowPrompt(
                "Enable Notifications?",
                "Would you like to receive fishing notifications?",
                "Yes",
                "Maybe Later",
                "No, Don't Ask Again");

            if (choice == "Yes")
            {
                bool granted = await _notificationService.RequestPermission();
                // If the system request is refused, the user is sent to the app's settings page,
                // where the permission can still be enabled.
                if (!granted)
                {
                    CrossPermissions.Current.OpenAppSettings();
                }
            }
            else if (choice == "No, Don't Ask Again")
            {
                // Stored as a string because settings hold string payloads;
                // SetupPushNotificationConfiguration parses it back.
                LocalDataService.SaveSetting(SettingsKeys.Notifications.DontAsk, true.ToString());
            }
        }

        #endregion

        #region Initialize
        public override async Task Initialize()
        {
            // The base initialisation runs first, before the token registration and the icon state
            // read that follow.
            await base.Initialize();

            // Register device token with zaldevan so that zaldevan can send push notifications
            var fcmToken = await _notificationService.GetFcmToken();
            // A blank or missing token skips registration entirely.
            if (!string.IsNullOrWhiteSpace(fcmToken))
            {
                // The registration call is not awaited, so Initialize finishes without waiting for
                // the API response.
                ApiService.RegisterNotificationToken(fcmToken).Ignore();
            }

            // Sets the initial icon state; later changes arrive through OnNotificationsMessage
            // while the view is visible.
            ShowNotificationIcon = _notificationState.ShowNotificationIcon;
        }

        /// <summary>
        /// The local user's profile counts as synced only when the base checks pass and the initial
        /// profile data sync has been recorded locally.
        /// </summary>
        protected override bool SyncComplete => base.SyncComplete && InitialProfileDataSyncComplete;

        public bool InitialProfileDataSyncComplete
        {
            get { return _initialProfileDataSyncComplete; }
            set
            {
                // SetProperty is given the name explicitly; the extra notification below is needed
                // because ShowSyncBlocker is a separate property that bindings track.
                SetProperty(ref _initialProfileDataSyncComplete, value, nameof(InitialProfileDataSyncComplete));
                // Raised even when the value is unchanged, so bound views re-read ShowSyncBlocker
                // after every assignment from CheckSyncComplete.
                RaisePropertyChanged(nameof(ShowSyncBlocker));
            }
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // The header exists only after the first successful LoadProfileHeaderData, so the
            // photo sync is skipped on the first appearance.
            if (UserProfileHeaderViewModel != null)
            {
                // Copies any profile or cover photo change made elsewhere (held by LoginManager)
                // onto the header, assigning only when the name differs.
                if (UserProfileHeaderViewModel.ProfileImageViewModel.ImageName != LoginManager.ProfilePicture)
                {
                    UserProfileHeaderViewModel.ProfileImageViewModel.ImageName = LoginManager.ProfilePicture;
                }
                if (UserProfileHeaderViewModel.CoverPhotoViewModel.ImageName != LoginManager.CoverPhoto)
                {
                    UserProfileHeaderViewModel.CoverPhotoViewModel.ImageName = LoginManager.CoverPhoto;
                }
            }

            // Reloads profile data on every appearance, with no cancellation token.
            LoadAllProfileData(CancellationToken.None);
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            _notificationsMessageListener.Subscribe(OnNotificationsMessage);

            // The permission prompt is offered only once syncing is complete, so it does not
            // appear while the sync blocker is showing.
            if (SyncComplete)
            {
                SetupPushNotificationConfiguration();
            }
        }

        public override void ViewDisappearing()
        {
            // Unsubscribes before the base teardown runs.
            _notificationsMessageListener?.Unsubscribe();
            base.ViewDisappearing();
        }

        #endregion

        #region Helpers

        protected override void CheckSyncComplete()
        {
            base.CheckSyncComplete();

            // TryUnwrap fails when the stored lookup fails. A failed lookup, or a stored false,
            // both leave the flag false.
            InitialProfileDataSyncComplete = LocalDataService.InitialProfileDataSyncCompleted().TryUnwrap(out var syncProfileData) && syncProfileData;
        }

        /// <summary>
        /// Builds the header from local counts, falling back to 0 for any failed lookup. It then
        /// awaits the friend count from the API and fires the notification prompt check, which is
        /// not awaited. The cancel token is not consulted.
        /// </summary>
        protected override async Task<UserProfileHeaderViewModel> LoadProfileHeaderData(CancellationToken cancelToken)
        {
            int tripCount = 0;
            var tripCountResponse = TripDataService.GetTripCount();
            if (tripCountResponse.Success)
            {
                tripCount = tripCountResponse.Payload;
            }

            int catchCount = 0;
            var catchCountResponse = WaypointDataService.GetCatchCount();
            if (catchCountResponse.Success)
                catchCount = Convert.ToInt16(catchCountResponse.Payload.ToString());

            double distanceMiles = 0;
            var distanceResult = TripDataService.GetAllTripsDistance();
            if (distanceResult.Success)
            {
                distanceMiles = distanceResult.Payload;
            }

            // The three subscription flags are combined into one value before the check, and the
            // result is also stored in HasPro for other bindings.
            HasPro = SubscriptionDataService.IsSubscriptionPurchased(MapSubscription.Elite
                                                                   | MapSubscription.ZaldevanPro
                                                                   | MapSubscription.Yearly);

            // The user id string is parsed as a Guid. isFriend is false because this is the user's
            // own profile.
            var viewModel = new UserProfileHeaderViewModel(new Guid(LoginManager.UserId),
                                                           LoginManager.FormattedFirstAndLastName,
                                                           LoginManager.UserHandle,
                                                           isFriend: false,
                                                           HasPro,
                                                           null,
                                                           LoginManager.ProfilePicture,
                                                           LoginManager.CoverPhoto,
                                                           null,
                                                           PromptInteraction, SelectPhotoInteraction)
            {
                TripCount = tripCount.ToString("N0"),
                MilesCount = Math.Round(distanceMiles).ToString("N0"),
                CatchesCount = catchCount.ToString("N0"),
            };

            await LoadFriendCountFromApi(viewModel);
            SetupPushNotificationConfiguration();

            return viewModel;
        }

        /// <summary>
        /// Rebuilds the header when none exists; otherwise it updates the existing header's counts,
        /// name and handle in place, keeping old values for any failed lookup.
        /// OperationCanceledException is swallowed, so cancellation ends the refresh silently.
        /// </summary>
        public virtual async Task RefreshProfileData(CancellationToken cancelToken)
        {
            try
            {
                // When profile data cannot be loaded, nothing is refreshed and the existing header
                // is left as it is.
                var canLoadProfile = CanLoadProfileData();

                if (canLoadProfile)
                {
                    if (UserProfileHeaderViewModel == null)
                    {
                        UserProfileHeaderViewModel = await LoadProfileHeaderData(cancelToken);
                    }
                    else
                    {
                        var tripCountResponse = TripDataService.GetTripCount();
                        if (tripCountResponse.Success)
                        {
                            UserProfileHeaderViewModel.TripCount = tripCountResponse.Payload.ToString("N0");
                        }

                        var catchCountResponse = WaypointDataService.GetCatchCount();
                        if (catchCountResponse.Success)
                        {
                            UserProfileHeaderViewModel.CatchesCount = catchCountResponse.Payload.ToString("N0");
                        }

                        var distanceResult = TripDataService.GetAllTripsDistance();
                        if (distanceResult.Success)
                        {
                            UserProfileHeaderViewModel.MilesCount = Math.Round(distanceResult.Payload).ToString("N0");
                        }

                        UserProfileHeaderViewModel.Name = LoginManager.FormattedFirstAndLastName;
                        UserProfileHeaderViewModel.Handle = LoginManager.UserHandle;

                        await LoadFriendCountFromApi(UserProfileHeaderViewModel);
                        await SetShowLiveOnSelfProfile();
                    }

                    await SetShowLiveOnSelfProfile();
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// Updates both the header count and, when present, the friend list view model's count from
        /// one API response. On failure, both keep their previous values.
        /// </summary>
        private async Task LoadFriendCountFromApi(UserProfileHeaderViewModel headerViewModel)
        {
            var friendCountResponse = await _friendsDataService.GetFriendCount();
            if (friendCountResponse.Success)
            {
                headerViewModel.FriendsCount = friendCountResponse.Payload;
                if (FriendViewModel != null)
                {
                    FriendViewModel.Count = friendCountResponse.Payload;
                }
            }
        }

        /// <summary>
        /// Unlike the header, any failed lookup here throws an Exception carrying that lookup's
        /// failure message, and cancellation is checked after each step. For example, a cancel
        /// requested during the species count throws OperationCanceledException before the
        /// challenge lookup runs.
        /// </summary>
        protected override PublicLogbookStatisticsViewModel LoadPublicLogbookStatistics(CancellationToken cancelToken)
        {
            var recentTripsByMonth = TripDataService.GetTripCountForLastTwelveMonths();
            if (recentTripsByMonth.Failure)
                throw new Exception(recentTripsByMonth.FailureMessage);
            cancelToken.ThrowIfCancellationRequested();

            var tripCountResult = TripDataService.GetTripCount();
            if (tripCountResult.Failure)
                throw new Exception(tripCountResult.FailureMessage);
            cancelToken.ThrowIfCancellationRequested();

            var catchCountResult = WaypointDataService.GetCatchCount();
            if (catchCountResult.Failure)
                throw new Exception(catchCountResult.FailureMessage);
            cancelToken.ThrowIfCancellationRequested();

            var recentCatchesByMonth = WaypointDataService.GetCatchCountForLastTwelveMonths();
            if (recentCatchesByMonth.Failure)
                throw new Exception(recentCatchesByMonth.FailureMessage);
            cancelToken.ThrowIfCancellationRequested();

            var distanceResult = TripDataService.GetAllTripsDistance();
            if (distanceResult.Failure)
                throw new Exception(distanceResult.FailureMessage);
            cancelToken.ThrowIfCancellationRequested();

            var speciesCountResult = SpeciesDataService.GetSpeciesCount();
            if (speciesCountResult.Failure)
                throw new Exception(speciesCountResult.FailureMessage);
            cancelToken.ThrowIfCancellationRequested();

            var challengeCountResult = ChallengeDataService.GetAcceptedCount();
            if (challengeCountResult.Failure)
                throw new Exception(challengeCountResult.FailureMessage);
            cancelToken.ThrowIfCancellationRequested();

            var maxBadgeResult = UserBadgeDataService.GetAllMaxBadges();
            if (maxBadgeResult.Failure)
                throw new Exception(maxBadgeResult.FailureMessage);
            cancelToken.ThrowIfCancellationRequested();

            var logbookStatisticsViewModel = new PublicLogbookStatisticsViewModel
            {
                RecentTripsByMonthForProfile = new MonthlyHistoryViewModel("Trip History",
                                                                recentTripsByMonth.Payload,
                                                                ActionSheetInteraction),
                RecentTripsByMonthForStats = new MonthlyHistoryViewModel("Trip History",
                                                                recentTripsByMonth.Payload,
                                                                ActionSheetInteraction),
                RecentCatchesByMonth = new MonthlyHistoryViewModel("Catch History",
                                                                   recentCatchesByMonth.Payload,
                                                                   ActionSheetInteraction),
                Trips = tripCountResult.Payload,
                Catches = catchCountResult.Payload,
                DistanceMiles = distanceResult.Payload,
                SpeciesCount = speciesCountResult.Payload,
                ChallengesAccepted = challengeCountResult.Payload,
                BadgesEarned = maxBadgeResult.Payload.Count()
            };

            return logbookStatisticsViewModel;
        }

        /// <summary>
        /// Sets a Live url on the Header if there is an active trip.
        /// </summary>
        private async Task SetShowLiveOnSelfProfile()
        {
            // IsLive is cleared whenever no trip is running or no live URL comes back. LiveTripUrl
            // is set only on success, so an earlier URL stays in place when IsLive is cleared. The
            // header must already exist, because this method dereferences it.
            if (TripService.TripRunning)
            {
                var liveUrl = await TripDataService.GetLiveLinkForProfile(TripService.Trip);
                if (!string.IsNullOrWhiteSpace(liveUrl))
                {
                    UserProfileHeaderViewModel.LiveTripUrl = liveUrl;
                    UserProfileHeaderViewModel.ProfileImageViewModel.IsLive = true;
                }
                else
                {
                    UserProfileHeaderViewModel.ProfileImageViewModel.IsLive = false;
                }
            }
            else
            {
                UserProfileHeaderViewModel.ProfileImageViewModel.IsLive = false;
            }
        }

        public bool PendingFriendRequest
        {
            get => _pendingFriendRequest;
            set => SetProperty(ref _pendingFriendRequest, value, nameof(PendingFriendRequest));
        }
        /// <summary>
        /// Settable so the view can report the measured status bar height.
        /// </summary>
        public override double StatusBarHeight { get; set; }
        #endregion

    }
}
