/*
 * Runs the feed screen's three tabs, All, Friends and Explore, each backed by a child view model
 * created once and reused. Every load goes through LoadData. LoadData first checks whether the
 * initial challenge sync has finished and, if so, hands off to the selected tab's child. Until
 * that sync is done, ShowSyncBlocker shows a waiting state, and sync messages are listened for so
 * that loading can start when the sync completes. Appearing, connectivity changes and the tab
 * commands all trigger loads and drive the Loading busy flag.
 */
using PelraRio.Common.Models.Messages;
using MvvmCross.Commands;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels.Feed
{
    public class FeedViewModel : ViewModelBase
    {
        private int _selectedTabIndex;
        /// <summary>
        /// Static, so once any instance sees the sync as complete, later instances skip the local
        /// check. The initializer of _showSyncBlocker reads it at construction, so a new screen can
        /// start with the blocker hidden.
        /// </summary>
        private static bool _initialSyncIsComplete;
        private readonly MessageListener<SyncMessage> _syncMessageListener = new MessageListener<SyncMessage>();
        private bool _showSyncBlocker = !_initialSyncIsComplete;
        private bool _loading = true;
        public string Title { get { return "Feed"; } }
        /// <summary>
        /// The tab commands write 0, 1 or 2 into the field; a value with no matching case in
        /// LoadData loads nothing.
        /// </summary>
        protected FeedTabSelection SelectedTab { get { return (FeedTabSelection)SelectedTabIndex; } }
        public int SelectedTabIndex
        {
            get => _selectedTabIndex; set { SetProperty(ref _selectedTabIndex, value); }
        }

        /// <summary>
        /// Each read of this property builds a new command.
        /// </summary>
        public IMvxAsyncCommand FindFriendCommand => new MvxAsyncCommand(
           async () =>
               await this.ShowViewModelAsync<Friends.FindFriendViewModel>());

        public bool ShowSyncBlocker
        {
            get => _showSyncBlocker; set { SetProperty(ref _showSyncBlocker, value); }
        }

        public bool Loading
        {
            get => _loading; set { SetProperty(ref _loading, value); }
        }

        private bool InitialSyncIsComplete
        {
            get => _initialSyncIsComplete; set { _initialSyncIsComplete = value; }
        }

        public Profile.EmptyProfileStateViewModel SyncBlockerViewModel
        {
            get
            {
                return new Profile.EmptyProfileStateViewModel
                {
                    Icon = "cloud-download",
                    IconIsFontAsset = true,
                    Title = "Hang Tight!",
                    Content = "We're syncing down your feed information"
                };
            }
        }

        /// <summary>
        /// CanLoadData runs on the thread pool. ConfigureAwait(true) resumes on the captured
        /// context, so the tab load and the property changes happen back there. An early return
        /// because the sync is not finished still goes through finally and clears Loading. Only
        /// cancellation is swallowed; other exceptions reach the caller after Loading is reset.
        /// </summary>
        private async Task LoadData(FeedTabSelection tabSelection, CancellationToken cancelToken)
        {
            try
            {
                var canLoadData = await Task.Run(CanLoadData).ConfigureAwait(true);
                if (!canLoadData) return;

                switch (tabSelection)
                {
                    case FeedTabSelection.All:
                        await LoadAllTabData();
                        break;
                    case FeedTabSelection.Friends:
                        await LoadFriendTabData();
                        break;
                    case FeedTabSelection.Explore:
                        await LoadExploreData();
                        break;
                    default: break;
                }

                
            }
            catch (OperationCanceledException) { }
            finally
            {
                Loading = false;
            }


        }

        /// <summary>
        /// Stays subscribed across messages until the sync is complete, then unsubscribes. It
        /// starts a load only if none is already marked as running.
        /// </summary>
        private async void HandleSyncMessage(SyncMessage message)
        {
            bool canLoadData = await Task.Run(CanLoadData).ConfigureAwait(true);
            if (!canLoadData) return;

            _syncMessageListener.Unsubscribe();
            if (!Loading)
            {
                Loading = true;
                await LoadData(SelectedTab, ViewDestroyedCancellationTokenSource.Token);
            }
        }

        private void CheckInitialFeedSyncComplete()
        {
            var result = LocalDataService.InitialChallengeSyncCompleted();
            // A failed lookup counts the same as an unfinished sync.
            InitialSyncIsComplete = result.Success && result.Payload;

        }

        /// <summary>
        /// After the sync is known to be complete, the local store is not queried again.
        /// ShowSyncBlocker is refreshed on every call so the blocker hides as soon as the check
        /// passes.
        /// </summary>
        private bool CanLoadData()
        {
            if (!InitialSyncIsComplete)
            {
                CheckInitialFeedSyncComplete();
            }
            ShowSyncBlocker = !InitialSyncIsComplete;
            return InitialSyncIsComplete;
        }

        public override async Task Initialize()
        {
            await base.Initialize();
        }

        /// <summary>
        /// The connectivity handler is attached on each appearance and detached in
        /// ViewDisappearing, keeping them paired. LoadData is called even when the sync is pending;
        /// it then only leaves the blocker showing and clears Loading.
        /// </summary>
        public override async void ViewAppearing()
        {
            Loading = true;
            base.ViewAppearing();
            Xamarin.Essentials.Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;

            var canLoadData = await Task.Run(CanLoadData).ConfigureAwait(true);
            if (!canLoadData)
            {
                _syncMessageListener.Subscribe(HandleSyncMessage);
            }
            await LoadData(SelectedTab, CancellationToken.None).ConfigureAwait(true);
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();

            Loading = false;
            Xamarin.Essentials.Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
            _syncMessageListener.Unsubscribe();
        }

        /// <summary>
        /// Reloads the current tab on any connectivity change, whether the connection was gained or
        /// lost.
        /// </summary>
        private async void Connectivity_ConnectivityChanged(object sender, Xamarin.Essentials.ConnectivityChangedEventArgs e)
        {

            Loading = true;
            await LoadData(SelectedTab, CancellationToken.None);
            Loading = false;
        }

        #region Select All Tab

        /// <summary>
        /// Sets the backing field directly, so no change notification is raised for
        /// SelectedTabIndex. LoadData already clears Loading in its finally block before the final
        /// assignment here.
        /// </summary>
        public IMvxAsyncCommand ShowAllTabCommand => new MvxAsyncCommand(async () =>
        {
            Loading = true;
            _selectedTabIndex = 0;
            await LoadData(SelectedTab, CancellationToken.None);
            Loading = false;
        });

        public AllTabViewModel AllTabViewModel { get; } = new AllTabViewModel();


        private async Task LoadAllTabData()
        {
            await AllTabViewModel.LoadData();
        }

        #endregion

        #region Select Friend Tab

        public IMvxAsyncCommand ShowFriendsTabCommand => new MvxAsyncCommand(async () =>
        {
            Loading = true;
            _selectedTabIndex = 1;
            await LoadData(SelectedTab, CancellationToken.None);
            Loading = false;
        });

        public FriendTabViewModel FriendTabViewModel { get; } = new FriendTabViewModel();

        private async Task LoadFriendTabData()
        {
            await FriendTabViewModel.LoadData();
        }

        #endregion

        #region Select Explore Tab

        public IMvxAsyncCommand ShowExploreTabCommand => new MvxAsyncCommand(async () =>
        {
            Loading = true;
            _selectedTabIndex = 2;
            await LoadData(SelectedTab, CancellationToken.None);
            Loading = false;
        });

        public ExploreViewModel ExploreViewModel { get; } = new ExploreViewModel();

        private async Task LoadExploreData()
        {
            // Passes CancellationToken.None, so the Explore load cannot be cancelled from this
            // view model.
            await ExploreViewModel.LoadChallenges(CancellationToken.None);
        }

        #endregion
    }
}
