/*
 * Shows a user's friend list that can be searched and sorted and, when allowed, used to pick
 * friends and return them to the caller. Prepare stores the navigation parameters. Each
 * ViewAppearing keeps the current picks, clears the list, reloads it from FriendsDataService, and
 * then restores the picks by user id. The view binds to SortedFriends, which filters by SearchText
 * and orders by CurrentSort every time it is read. Closing returns the picked profiles through
 * DoneCommand, and it first asks whether to save when fishing-with picks differ from those passed
 * in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JalvoTro.Shared;
using PelraRio.Common.Extensions;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Services.Data;
using PelraRio.Common.ViewModels.Common;
using PelraRio.Common.ViewModels.Friends;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Plugin.Connectivity;

namespace PelraRio.Common.ViewModels.Profile.Friends
{
    public class FriendsViewModel : ViewModelBase, IMvxViewModel<FriendsViewParams, FriendsSelectionResult>
    {
        #region Constructor

        public FriendsViewModel()
        {
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Resolved from the MvvmCross IoC container as the instance is created, before Prepare
        /// runs.
        /// </summary>
        private readonly FriendsDataService _friendsDataService = Mvx.IoCProvider.Resolve<FriendsDataService>();

        private FriendsSort? _currentSort;

        /// <summary>
        /// Starts true, so the empty state stays hidden until the first load finishes unless the
        /// device is offline.
        /// </summary>
        private bool _loading = true;

        private string _title;
        private bool _allowSelection;

        private bool _isSearchFilterOptionVisible = true;

        /// <summary>
        /// Raw list from the last successful load. It is null while loading or after a failed
        /// request, and HasData treats that as no data.
        /// </summary>
        private FriendItemViewModel[] _friends;

        /// <summary>
        /// One instance is kept and refilled by SortedFriends, so bound views keep the same
        /// collection object.
        /// </summary>
        private readonly MvxObservableCollection<FriendItemViewModel> _sortedFriends = new MvxObservableCollection<FriendItemViewModel>();

        private string _searchText;

        /// <summary>
        /// Picks saved in ViewAppearing, so they survive the list being cleared and rebuilt.
        /// </summary>
        private List<FriendItemViewModel> _selectedBeforeReload;
        #endregion

        #region Properties 

        public IMvxAsyncCommand FindFriendsCommand => new MvxAsyncCommand(() => ShowFindFriendView());

        /// <summary>
        /// True when the current picks differ from PreviouslySelectedFriends in count or in the
        /// order of ids. With previous [A, B] and selected items listed B then A, the counts match
        /// but SequenceEqual fails, so it reports a change. It is false while Friends is null.
        /// </summary>
        public bool _fieldsChanged =>
            Friends != null && (
            Friends?.Count(x => x.IsSelected) != PreviouslySelectedFriends?.Count() ||
            Friends?.Where(x => x.IsSelected)
                .Select(x => x.ProfileImageViewModel.UserId)
                .SequenceEqual(PreviouslySelectedFriends.Select(x => x)) == false);

        public FishingWithSelectionViewModel FishingWithSelectionViewModel { get; } = new FishingWithSelectionViewModel();

        public string SortLabelText => "Sort▾";
        
        public bool ShowFriends => HasData;

        public bool IsFishingWith { get; set; } = false;
        
        protected bool HasData => _friends?.Length > 0;

        public FriendsSort[] FriendsSortOptions => new[]
        {
            FriendsSort.Catches, FriendsSort.Trips, FriendsSort.Friends, FriendsSort.Name
        };

        public FriendsSort? CurrentSort
        {
            get => _currentSort;
            set
            {
                // Raises SortedFriends and then reads it, which rebuilds the ordered list. Each
                // item is then told which stat to show. A null sort maps to Catches, which matches
                // the default order in SortedFriends.
                SetProperty(ref _currentSort, value);
                RaisePropertyChanged(() => SortedFriends);
                foreach (FriendItemViewModel friendItemViewModel in SortedFriends)
                {
                    friendItemViewModel.FriendsSort = _currentSort ?? FriendsSort.Catches;
                }
            }
        }

        /// <summary>
        /// Parsed as IsOffline || (!Loading &amp;&amp; !HasData): shown when offline, or once
        /// loading has ended with no friends.
        /// </summary>
        public bool DisplayEmptyState => IsOffline || !Loading && !HasData;
        /// <summary>
        /// Offline takes precedence. Otherwise the viewer's own list gets the Find Friends prompt,
        /// and another user's list gets OtherEmptyStateViewModel.
        /// </summary>
        public EmptyProfileStateViewModel EmptyProfileStateViewModel =>
            IsOffline ? NoInternetEmptyStateViewModel : IsSelf ? MyEmptyStateViewModel : OtherEmptyStateViewModel;


        protected EmptyProfileStateViewModel MyEmptyStateViewModel => new EmptyProfileStateViewModel
        {
            Icon = "empty-set",
            ButtonText = "Find Friends",
            CallToActionCommand = FindFriendsCommand,
            IntroText = "Find Friends!",
            Content =
                "You may have friends on Anglr.  Find them and gain fishing insights!"
        };

        protected EmptyProfileStateViewModel NoInternetEmptyStateViewModel => new EmptyProfileStateViewModel
        {
            Icon = "signal-slash",
            IntroText = "Uh Oh!",
            Content =
                "This feature requires a data connection. Check your connection and try again."
        };

        protected EmptyProfileStateViewModel OtherEmptyStateViewModel
        {
            get
            {
                // Only an explicit true shows the "no friends yet" text. Any other value shows the
                // private-list message.
                if (IsFriend == true)
                {
                    return new EmptyProfileStateViewModel
                    {
                        Icon = "empty-set",
                        IntroText = "Uh Oh!",
                        Content =
                            $"{DisplayName} hasn't made friends on Anglr yet."
                    };
                }

                return new EmptyProfileStateViewModel
                {
                    Icon = "lock",
                    IconIsFontAsset = true,
                    IntroText = "Private!",
                    Content =
                        $"This is only available to {DisplayName}'s friends."
                };
            }
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public bool Loading
        {
            get => _loading;
            set
            {
                // DisplayEmptyState depends on Loading, so every change re-raises the derived
                // properties.
                SetProperty(ref _loading, value);
                NotifyAll();
            }
        }

        private bool ShowStats { get; set; }

        public bool IsSearchFilterOptionVisible
        {
            get => _isSearchFilterOptionVisible;
            set
            {
                SetProperty(ref _isSearchFilterOptionVisible, value);
                NotifyAll();
            }
        }

        /// <summary>
        /// Hides the bottom actions while offline even when selection is allowed.
        /// </summary>
        public bool ShowBottomActions => AllowSelection && !IsOffline;

        public bool AllowSelection
        {
            get => _allowSelection;
            set
            {
                SetProperty(ref _allowSelection, value);
                RaisePropertyChanged(nameof(ShowBottomActions));
            }
        }

        public FriendItemViewModel[] Friends
        {
            get => _friends;
            set
            {
                SetProperty(ref _friends, value);
                NotifyAll();
            }
        }

        /// <summary>
        /// Raises the properties derived from _friends and Loading. Raising SortedFriends makes
        /// bindings read it again, which rebuilds the sorted collection.
        /// </summary>
        private void NotifyAll()
        {
            RaisePropertyChanged(() => DisplayEmptyState);
            RaisePropertyChanged(() => HasData);
            RaisePropertyChanged(() => SortedFriends);
            RaisePropertyChanged(() => ShowFriends);
        }
        
        public MvxObservableCollection<FriendItemViewModel> SortedFriends
        {
            get
            {
                // Each read filters, sorts and replaces the contents of _sortedFriends. Counts
                // sort from high to low, so catches of 3, 7 and 5 become 7, 5, 3. Name sorts
                // handles from A to Z. A null sort orders by catches.
                var arrayToSort = CurrentSort switch
                {
                    null => FilteredFriends.OrderByDescending(f => f.Catches).ToArray(),
                    FriendsSort.Catches => FilteredFriends.OrderByDescending(f => f.Catches).ToArray(),
                    FriendsSort.Trips => FilteredFriends.OrderByDescending(f => f.Trips).ToArray(),
                    FriendsSort.Friends => FilteredFriends.OrderByDescending(f => f.Friends).ToArray(),
                    FriendsSort.Name => FilteredFriends.OrderBy(f => f.Handle).ToArray(),
                    _ => throw new ArgumentOutOfRangeException(nameof(CurrentSort))
                };

                _sortedFriends.ReplaceWith(arrayToSort);

                return _sortedFriends;
            }
        }

        private FriendItemViewModel[] FilteredFriends
        {
            get
            {
                // An empty list returns early, before any filtering.
                if (!_friends.SafeToArray().Any()) return Array.Empty<FriendItemViewModel>();
                // A blank or whitespace-only search returns the full list unfiltered.
                if (string.IsNullOrWhiteSpace(_searchText)) return _friends;
                // Case-insensitive substring match on the handle or the display name, so "bo"
                // matches a handle of "Bob".
                return _friends.Where(f =>
                        f.Handle.Contains(_searchText, StringComparison.InvariantCultureIgnoreCase) ||
                        f.DisplayName.Contains(_searchText, StringComparison.InvariantCultureIgnoreCase))
                    .ToArray();
            }
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                SetProperty(ref _searchText, value);
                // Re-raising SortedFriends makes the view read it again, which applies the new
                // filter.
                RaisePropertyChanged(() => SortedFriends);
            }
        }
        public IMvxCommand SortCommand => new MvxCommand(() =>
        {
            // Each option routes through FilterDataPoints. The sheet is shown by raising
            // _actionSheetInteraction, which the view handles.
            var items = new[]
            {
                new ActionSheetItem("Catches", false, () => FilterDataPoints(FriendsSort.Catches)),
                new ActionSheetItem("Trips", false, () => FilterDataPoints(FriendsSort.Trips)),
                new ActionSheetItem("Friends", false, () => FilterDataPoints(FriendsSort.Friends)),
                new ActionSheetItem("Alphabetically", false,
                    () => FilterDataPoints(FriendsSort.Name))
            };
            var action = new ActionSheetAction("Sort", String.Empty, null, items.ToArray());

            _actionSheetInteraction.Raise(action);
        });

        private void FilterDataPoints(FriendsSort filter)
        {
            // Setting CurrentSort re-sorts the list and updates the stat each item displays.
            CurrentSort = filter;
            RaisePropertyChanged(() => SortedFriends);
        }
        
        public string ShareIcon => "share";
        
        private string DisplayName { get; set; }
        
        private bool? IsFriend { get; set; }
        
        private bool IsSelf { get; set; }
        
        public bool IsOffline => !CrossConnectivity.Current.IsConnected;
        
        private Guid UserId { get; set; }
        
        private Guid[] PreviouslySelectedFriends { get; set; }
        
        #endregion

        #region Internal Methods

        /// <summary>
        /// Runs before the view appears. IsSelf is true when no other user is given, and in that
        /// case IsFriend is left null. Selection mode starts in alphabetical order, while other
        /// modes keep the default catches order.
        /// </summary>
        public void Prepare(FriendsViewParams prepare)
        {
            UserId = prepare.UserId;
            IsSelf = prepare.OtherUser == null;
            IsFishingWith = prepare.IsFishingWith;
            DisplayName = prepare.OtherUser?.DisplayName;
            IsFriend = prepare.OtherUser?.IsFriend;
            IsSearchFilterOptionVisible = prepare.AllowSearch;
            ShowStats = prepare.ShowStats;
            Title = prepare.Title;
            PreviouslySelectedFriends = prepare.SelectedFriends;
            AllowSelection = prepare.AllowSelection;
            if (prepare.AllowSelection)
            {
                CurrentSort = FriendsSort.Name;
            }

        }

        public override async Task Initialize()
        {
            await base.Initialize();
            
        }

        public override async void ViewAppearing()
        {
            // Captures picks before Friends is cleared. If Friends is already null, as after a
            // failed load, the earlier capture is kept rather than replaced with nothing.
            _selectedBeforeReload = Friends?.Where(x => x.IsSelected).ToList() ?? _selectedBeforeReload;
            // The list is cleared and Loading is set before the request, so the view shows the
            // loading state instead of old data.
            Friends = null;
            Loading = true;
            base.ViewAppearing();

            await LoadFriendsFromApi();
        }

        #endregion

        #region Private Methods

        private async Task ShowFindFriendView()
        {
            await ShowViewModelAsync<FindFriendViewModel>();
        }

        private async Task LoadFriendsFromApi()
        {
            // Skips the request when offline or when viewing a non-friend (IsFriend false). The
            // viewer's own list has IsFriend null and still loads.
            if (IsOffline || IsFriend == false)
            {
                Loading = false;
                return;
            }

            try
            {
                var friendsResponse = await _friendsDataService.GetAllFriends(UserId);

                // On a failed response Friends stays null, so the empty state appears once Loading
                // turns false.
                if (friendsResponse.Success)
                {
                    // Uses the selections captured before the list was cleared, so the choices
                    // made before a reload can be applied again.
                    var listOfSelectedFriends = _selectedBeforeReload;
                    var friendsData = friendsResponse.Payload;
                    // Each item gets the display and selection options stored by Prepare.
                    // Assigning Friends raises the dependent properties.
                    Friends = friendsData.SafeToArray().Select(i => 
                        new FriendItemViewModel(i, ShowStats, AllowSelection, IsFishingWith)
                        {
                            EnableLiveBadge = false
                        })
                        .ToArray();
                    
                    // Picks from before the reload are reapplied by matching user id. Friends no
                    // longer in the list are ignored.
                    if (listOfSelectedFriends?.Count > 0)
                    {
                        foreach (var friendItemViewModel in listOfSelectedFriends)
                        {
                            var match = Friends.FirstOrDefault(x =>
                                x.ProfileImageViewModel.UserId == friendItemViewModel.ProfileImageViewModel.UserId);
                            if (match != null)
                            {
                                match.IsSelected = true;
                            }
                        }
                    }
                    // Ids passed in by the caller are also marked, so friends from both sources
                    // end up selected.
                    foreach (var friendId in PreviouslySelectedFriends)
                    {
                        var match = Friends.FirstOrDefault(x =>
                            x.ProfileImageViewModel.UserId == friendId);
                        if (match != null)
                        {
                            match.IsSelected = true;
                        }
                    }
                }
            }
            finally
            {
                // Runs even if the request throws, so the loading state does not stay on.
                Loading = false;
            }
        }
        /// <summary>
        /// Closes straight away unless this is a fishing-with pick that has changed. In that case
        /// it asks Yes, No or Cancel: Yes returns the picks through DoneCommand, No closes without
        /// a result, and Cancel matches no branch and leaves the view open.
        /// </summary>
        protected override async Task CloseAsync()
        {
            
            if (_fieldsChanged && IsFishingWith)
            {
                var promptAction = new PromptAction("Save Changes?", "",
                    PromptAction.Button.Yes.ToName(), PromptAction.Button.No.ToName(),
                        answer =>
                        {
                            if (answer == PromptAction.Button.Yes.ToName())
                            {
                                DoneCommand.Execute();
                            }
                            else if (answer == PromptAction.Button.No.ToName())
                            {
                                NavigationService.Close(this);
                            }
                        }, 
                    PromptAction.Button.Cancel.ToName());

                _promptInteraction.Raise(promptAction);
            }
            else
            {
                await NavigationService.Close(this);
            }
        }

        public TaskCompletionSource<object> CloseCompletionSource { get; set; }
        /// <summary>
        /// Collects the profile view models of every selected friend into a result flagged true,
        /// then closes this view with that result.
        /// </summary>
        public IMvxCommand DoneCommand => new MvxCommand(async () =>
        {
            var selectedFriends = new FriendsSelectionResult(
                   Friends.SafeToArray()
                       .Where(x => x.IsSelected)
                       .Select(x => x.ProfileImageViewModel)
                       .ToList(), true);
            await NavigationService.Close<FriendsSelectionResult>(this, selectedFriends);
        });

        #endregion

        /// <summary>
        /// Chooses which stat SortedFriends orders by and which stat each item shows.
        /// </summary>
        public enum FriendsSort
        {
            Trips,
            Catches,
            Friends,
            Name
        }
    }

    /// <summary>
    /// Navigation input for FriendsViewModel. When OtherUser is null, the list is the viewer's own.
    /// </summary>
    public class FriendsViewParams
    {
        public bool ShowStats { get; }

        public bool AllowSearch { get; }
        public bool AllowSelection { get; }
        public string Title { get; }
        public Guid UserId { get; }
        public bool IsFishingWith { get; }
        public OtherUserInfo OtherUser { get; }
        public Guid[] SelectedFriends { get; }

        public FriendsViewParams(string title, Guid userId,
                bool showStats, bool allowSearch, bool allowSelection, bool isFishingWith = false,
                OtherUserInfo otherUser = null, IEnumerable<Guid> selectedFriends = null)
        {
            Title = title;
            UserId = userId;
            ShowStats = showStats;
            AllowSearch = allowSearch;
            AllowSelection = allowSelection;
            IsFishingWith = isFishingWith;
            OtherUser = otherUser;
            // Stored as an array, which the load loop iterates directly to mark these friends as
            // selected.
            SelectedFriends = selectedFriends.SafeToArray();
        }

        /// <summary>
        /// Display name and friend status of the list's owner when that owner isn't the viewer. An
        /// IsFriend of false stops the list from loading and shows the private message.
        /// </summary>
        public class OtherUserInfo
        {
            public string DisplayName { get; }
            public bool IsFriend { get; }

            public OtherUserInfo(string displayName, bool isFriend)
            {
                DisplayName = displayName;
                IsFriend = isFriend;
            }
        }
    }
}
