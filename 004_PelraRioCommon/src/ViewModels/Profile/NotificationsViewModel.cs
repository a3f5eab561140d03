using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JalvoTro.Shared.Enums;
using JalvoTro.Web.Api.Models.Notifications;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Style;
using PelraRio.Common.ViewModels.Common;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace PelraRio.Common.ViewModels.Profile
{
    /// <summary>
    /// Pages through notifications for the list, placing a friend request header and an activity
    /// header in the first page only.
    /// </summary>
    public class NotificationsViewModel : ViewModelBase
    {         
        private readonly ApiService _apiService = Mvx.IoCProvider.Resolve<ApiService>();

        public string Title => "Notifications";

        /// <summary>
        /// Use this for events
        /// </summary>
        public MvxObservableCollection<NotificationItemViewModel> Events { get; private set; } = new MvxObservableCollection<NotificationItemViewModel>();

        private bool _loading = true;
        public bool Loading
        {
            set => SetProperty(ref _loading, value);
            get => _loading;
        }

        /// <summary>
        /// Lock for checking to last notification call only perform action
        /// </summary>
        private SemaphoreSlim _lockDuringApiCall = new SemaphoreSlim(1, 1);

        /// <summary>
        /// How many feed items are fetched at a time.
        /// </summary>
        public int Take { get; set; } = 20;

        /// <summary>
        ///  Skip Count for iterating notification data without duplicate
        /// </summary>
        private int Skip = 0;

        //set to true if the api doesnt return 'Take' number of values.
        // if true, there is no more data to load.
        private bool AllDataLoaded = false;

        private bool _displayEmptyState = false;
        public bool DisplayEmptyState
        {
            set
            {
                SetProperty(ref _displayEmptyState, value);
                // SetProperty already raises the change, so bindings get the name twice.
                RaisePropertyChanged(nameof(DisplayEmptyState));
            }
            get => _displayEmptyState;
        }

        /// <summary>
        /// Counts only full internet access; a limited or captive connection shows the offline
        /// state.
        /// </summary>
        public new bool HasNetworkAccess => Connectivity.NetworkAccess == NetworkAccess.Internet;

        public EmptyProfileStateViewModel EmptyProfileStateViewModel => NoInternetEmptyStateViewModel;

        /// <summary>
        /// A new instance on every read, so the empty state does not share values across bindings.
        /// </summary>
        protected EmptyProfileStateViewModel NoInternetEmptyStateViewModel => new EmptyProfileStateViewModel()
        {
            Icon = "signal-slash",
            IntroText = "Uh Oh!",
            Content = "This feature requires a data connection. Check your connection and try again."
        };

        public IMvxAsyncCommand<NotificationItemViewModel> RemoveNotificationCommand => new MvxAsyncCommand<NotificationItemViewModel>(async (removeitem) =>
        {
            await RemoveNotificationItem(removeitem);
        });

        /// <summary>
        /// Uses the same path as Initialize, so scrolling and the first load obey the same lock and
        /// paging rules.
        /// </summary>
        public IMvxAsyncCommand LoadMoreDataCommand => new MvxAsyncCommand(LoadMoreData);

        /// <summary>
        /// Remove an notification item with API getting response back
        /// </summary>
        /// <param name="args"></param>
        private async Task RemoveNotificationItem(NotificationItemViewModel args)
        {
            // Removed from the list only once the server agrees; on failure the row stays.
            var getResult = await _apiService.RemoveNotification(args.NotificationId);

            if (getResult.Success)
            {
                ClearNotificationItem(args);
            }
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            await LoadMoreData();
        }

        /// <summary>
        ///  Get notification information to view
        /// </summary>
        private async Task LoadMoreData()
        {
            // A zero timeout makes a busy lock skip the call, so a load already running is not
            // repeated.
            if (!_lockDuringApiCall.Wait(0))
            {
                return;
            }

            try
            {
                if (HasNetworkAccess)
                {
                    if (AllDataLoaded)
                    {
                        return;
                    }
                    int skip = Skip;
                    ApiServiceResult<NotificationModel[]> result = await _apiService.GetNotifications(skip, Take);
                    if (result.Failure)
                    {
                        return;
                    }
                    // Skip only advances after a successful page, so a failed page is retried from
                    // the same offset.
                    Skip += Take;
                    NotificationModel[] notifications = result.Payload;
                    // A short page, empty ones included, marks the end: with Take 20, 13 items
                    // stops further calls.
                    if (notifications.Length < Take)
                    {
                        // we've run out of data to load! stop checking the api.
                        AllDataLoaded = true;
                    }
                    List<NotificationItemViewModel> notificationItems = new List<NotificationItemViewModel>();
                    foreach (NotificationModel notification in notifications)
                    {
                        notificationItems.Add(new NotificationItemViewModel(notification, false, false, friendRequestCommand: RemoveNotificationCommand));
                    }

                    // Check to ensure there are notifications to add in the list view
                    if (skip == 0)
                    {
                        bool IsFriendRequest = notificationItems.Where(a => a.NotificationType == NotificationTypeEnum.FriendRequest).Any();
                       
                        // Check for friend request header item to be inserted in notification list as FriendRequest first then other activities.
                        if(IsFriendRequest)
                            notificationItems.Insert(0, new NotificationItemViewModel(null, isFriendRequestHeader: true, false, null));

                        // Check for notification has other type event than FriendRequest event i.e the list has other activities then friend request
                        bool HasOtherActivities = notificationItems.Where(a => a.NotificationType != NotificationTypeEnum.FriendRequest).Any();

                        if (HasOtherActivities)
                        {
                            // initialize the insert index for activity header in the list
                            int FriendRequestCount = 0;

                            // Check if there is friend requests event
                            if(IsFriendRequest)
                            FriendRequestCount = notificationItems.Where(a => a.NotificationType == NotificationTypeEnum.FriendRequest).Count();                            
                           
                            //If notifications also has Other types(FeedComment and FeedLike) then show who commented on your feed and Liked header
                            notificationItems.Insert(FriendRequestCount, new NotificationItemViewModel(null, false, isActivityHeader: true, null));
                        }
                    }

                    Events.AddRange(notificationItems);
                }
                else
                {
                    DisplayEmptyState = true;
                }
            }
            finally
            {
                // Always cleared, so the spinner also stops on offline, failed or final pages.
                Loading = false;
                _lockDuringApiCall.Release();
            }
        }

        private void ClearNotificationItem(NotificationItemViewModel args)
        {
            Events.Remove(args);
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // Refresh the screen for internet connectivity
            Connectivity.ConnectivityChanged += Connectivity_InternetConnectivityChanged;
        }

        /// <summary>
        /// async void since it is an event handler; an exception here is not seen by a caller.
        /// </summary>
        private async void Connectivity_InternetConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            DisplayEmptyState = !HasNetworkAccess;
            // Restart notification loading with internet connection
            if(!DisplayEmptyState)
            {
                // Loading turns back on before the retry, and LoadMoreData turns it off again.
                Loading = true;
                await LoadMoreData();
            }
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            // UnSubscribe Connectivity change
            Connectivity.ConnectivityChanged -= Connectivity_InternetConnectivityChanged;
        }
    }
}
