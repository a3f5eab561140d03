/*
 * Shows one feed item's discussion. Prepare copies the item's header data from DiscussionParams:
 * trip, badge or challenge details plus bump and comment counts. Initialize then loads the
 * comments from the API, and the commands post a comment, toggle a fist bump, or open related
 * screens. Each network action first checks Connectivity and shows a no-connection toast instead
 * when offline. Server responses refresh the counts through UpdateBumpData, and CloseAsync hands
 * the latest counts back to the caller as a DiscussionResult.
 */
using JalvoTro.Shared.Badges;
using JalvoTro.Web.Api.Models.Feed;
using PelraRio.Common.Models.Domain.ThemedExperiences;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services.Api;
using PelraRio.Common.ViewModels.Badges;
using PelraRio.Common.ViewModels.Challenges;
using PelraRio.Common.ViewModels.Common;
using PelraRio.Common.ViewModels.Profile;
using PelraRio.Domain;
using PelraRio.Domain.Gear;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;

namespace PelraRio.Common.ViewModels.Discussion
{
    public partial class DiscussionViewModel : ViewModelBase, IMvxViewModel<DiscussionParams, DiscussionResult>
    {
        /// <summary>
        /// Id of the feed item under discussion. Prepare sets it, and every API call and the bump
        /// list navigation use it.
        /// </summary>
        long _feedItemId;
        string _imagePath;
        int _totalBumps;
        bool _bumpedByUser;
        string _comment;
        bool _hasTripMode;
        string _displayName;
        string _feedItemDate;
        string _feedItemName;
        string _tripfeeditemreplayurl;
        string _duration;
        string modeimage;
        string _badgeIcon;
        string _otherbumper;
        bool _adjustEditorLayout;


        /// <summary>
        /// Each of these getters builds a new command instance every time it is read.
        /// </summary>
        public IMvxAsyncCommand ViewExpandTripCommand => new MvxAsyncCommand(ShowExpandTripFeed);
        public IMvxAsyncCommand ViewExpandBadgeCommand => new MvxAsyncCommand(ShowBadgeDetails);
        public IMvxAsyncCommand ViewExpandChallengeCommand => new MvxAsyncCommand(ShowChallengeDetails);
        public IMvxAsyncCommand SaveCommentCommand => new MvxAsyncCommand(SaveComment);


        public MvxAsyncCommand ViewProfileCommand => new MvxAsyncCommand(ViewProfile);

        /// <summary>
        /// Can execute only while CanShowBumpList is true, so the bump list opens only when it
        /// holds someone besides the user.
        /// </summary>
        public MvxAsyncCommand ViewBumpListCommand => new MvxAsyncCommand(ViewBumpList, () => CanShowBumpList);
        public IMvxAsyncCommand BumpCommand => new MvxAsyncCommand(BumpFeedItem);

        /// <summary>
        /// Derived from ScreenWidth: for a width of 400, the title gets 200 and each title bar
        /// button gets 100.
        /// </summary>
        public double TitleWidth => ScreenWidth / 2;

        public double TitleBarButtonWidth => ScreenWidth / 4;

        public ProfileImageViewModel ProfileImageViewModel { get; set; }
        public bool HasNetworkAccess =>
        Connectivity.NetworkAccess == NetworkAccess.Internet;

        public string Title => "Discussion";

        /// <summary>
        /// Converts the main display's pixel width into device-independent units, then subtracts
        /// 50. For example, 1080 px at density 3 gives 360 - 50 = 310.
        /// </summary>
        public double CommentFieldWidth => DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density - 50;

        /// <summary>
        /// Same conversion for height, minus 250: 2340 px at density 3 gives 780 - 250 = 530.
        /// </summary>
        public double CommentCollectionViewHeight => DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density - 250;

        readonly ApiService _apiService = MvvmCross.Mvx.IoCProvider.Resolve<ApiService>();

        MvxObservableCollection<CommentsViewModel> _listOfComments = new MvxObservableCollection<CommentsViewModel>();
        public MvxObservableCollection<CommentsViewModel> ListOfComments
        {
            get => _listOfComments;
            set => SetProperty(ref _listOfComments, value);
        }

        public string ImagePath
        {
            get => _imagePath;
            private set
            {
                SetProperty(ref _imagePath, value);
                RaisePropertyChanged(nameof(ImagePath));
            }
        }

        /// <summary>
        /// Reports the characters typed so far against 500, e.g. 120 typed gives "120 of 500". The
        /// Comment setter raises it, so it follows typing.
        /// </summary>
        public string CharactersRemainingForComment => $"{Comment.Length} of 500";

        /// <summary>
        /// Neither this nor CommentedByUser is bound to the view. Both are only carried through to
        /// the DiscussionResult built in CloseAsync.
        /// </summary>
        int TotalComments { get; set; }

        bool CommentedByUser { get; set; }

        /// <summary>
        /// The setter also raises the texts and flags computed from the count, since bindings would
        /// not otherwise refresh them.
        /// </summary>
        public int TotalBumps
        {
            get => _totalBumps;
            private set
            {
                SetProperty(ref _totalBumps, value);
                RaisePropertyChanged(nameof(TotalBumpsText));
                RaisePropertyChanged(nameof(CanShowBumpList));
                RaisePropertyChanged(nameof(FistBumpText));
            }
        }

        public bool BumpedByUser
        {
            get => _bumpedByUser;
            private set
            {
                SetProperty(ref _bumpedByUser, value);
                RaisePropertyChanged(nameof(BumpColor));
                RaisePropertyChanged(nameof(CanShowBumpList));
                RaisePropertyChanged(nameof(FistBumpText));
            }
        }

        public bool HasData => ListOfComments.Any();

        public string Comment
        {
            get => _comment;
            set
            {
                SetProperty(ref _comment, value);
                RaisePropertyChanged(nameof(Comment));
                RaisePropertyChanged(nameof(CharactersRemainingForComment));
            }
        }

        /// <summary>
        /// True only when someone other than the user has bumped. One bump by the user gives false;
        /// one bump by someone else, or any two or more bumps, gives true.
        /// </summary>
        public bool CanShowBumpList => TotalBumps >= 2 || (!BumpedByUser && TotalBumps == 1);

        /// <summary>
        /// Worked cases: 0 gives the invitation text, 1 by the user gives "You", 3 including the
        /// user gives "You and 2 other", and 3 not including the user gives "3 Bumps".
        /// </summary>
        public string TotalBumpsText
        {
            get
            {
                if (TotalBumps == 0) { return "Be the first to give a fist bump"; }
                if (TotalBumps == 1 && BumpedByUser) { return "You"; }
                if (TotalBumps > 1 && BumpedByUser) { return $"You and {TotalBumps - 1} other"; }
                return $"{TotalBumps} Bumps";
            }
        }

        public bool HasTripMode
        {
            get => _hasTripMode;
            set => SetProperty(ref _hasTripMode, value);
        }

        public Color BumpColor
        {
            get
            {
                if (BumpedByUser == true)
                {
                    return ColorPalette.PrimaryColor;
                }
                else
                {
                    return ColorPalette.PrimaryTextPalette.Color;
                }
            }
        }

        public string DisplayName
        {
            get => _displayName;
            private set
            {
                SetProperty(ref _displayName, value);
                RaisePropertyChanged(nameof(DisplayName));
            }
        }

        public string FeedItemDate
        {
            get => _feedItemDate;
            private set
            {
                SetProperty(ref _feedItemDate, value);
                RaisePropertyChanged(nameof(FeedItemDate));
            }
        }

        public string FeedItemName
        {
            get => _feedItemName;
            private set
            {
                SetProperty(ref _feedItemName, value);
                RaisePropertyChanged(nameof(FeedItemName));
            }
        }

        public string TripFeedItemReplayUrl
        {
            get => _tripfeeditemreplayurl;
            private set
            {
                SetProperty(ref _tripfeeditemreplayurl, value);
                RaisePropertyChanged(nameof(TripFeedItemReplayUrl));
            }
        }

        public string TripDuration
        {
            get => _duration;
            private set
            {
                SetProperty(ref _duration, value);
                RaisePropertyChanged(nameof(TripDuration));
            }
        }

        public string ModeImage
        {
            get => modeimage;
            private set
            {
                SetProperty(ref modeimage, value);
                RaisePropertyChanged(nameof(ModeImage));
            }
        }

        Brand Brand { get; set; }

        BadgeType BadgeType { get; set; }

        public string BadgeIcon
        {
            get => _badgeIcon;
            private set
            {
                SetProperty(ref _badgeIcon, value);
                RaisePropertyChanged(nameof(BadgeIcon));
            }
        }


        public Badge Badge { get; set; }
        public PelraRio.Domain.Tournaments.Challenge Challenge { get; set; }

        Color _badgeBackgroundColor;
        public Color BadgeBackgroundColor
        {
            get => _badgeBackgroundColor;
            private set
            {
                SetProperty(ref _badgeBackgroundColor, value);
                RaisePropertyChanged(nameof(BadgeBackgroundColor));
            }
        }


        public int Level { get; set; }

        bool _isTripFeed = false;
        public bool IsTripFeed
        {
            get => _isTripFeed;
            private set
            {
                SetProperty(ref _isTripFeed, value);
                RaisePropertyChanged(nameof(IsTripFeed));
            }
        }

        bool _isBadgeFeed = false;
        public bool IsBadgeFeed
        {
            get => _isBadgeFeed;
            private set
            {
                SetProperty(ref _isBadgeFeed, value);
                RaisePropertyChanged(nameof(IsBadgeFeed));
            }
        }

        bool _loading = true;
        public bool Loading
        {
            get => _loading;
            set => SetProperty(ref _loading, value);
        }

        bool _isChallengeFeed = false;
        public bool IsChallengeFeed
        {
            get => _isChallengeFeed;
            private set
            {
                SetProperty(ref _isChallengeFeed, value);
                RaisePropertyChanged(nameof(IsChallengeFeed));
            }
        }

        /// <summary>
        /// Builds the bump line around OtherBumper. With the user included, 2 bumps gives "You and
        /// &lt;OtherBumper&gt;" and 4 gives "You and 3 others". Without the user, 2 gives
        /// "&lt;OtherBumper&gt; and 1 other" and 3 gives "&lt;OtherBumper&gt; and 2 others".
        /// </summary>
        public string FistBumpText
        {
            get
            {
                var text = string.Empty;

                if (TotalBumps == 0)
                {
                    return "Be the first to give a fist bump";
                }
                else if (BumpedByUser)
                {
                    text = "You";

                    if (TotalBumps == 2)
                    {
                        text += " and " + OtherBumper;
                    }

                    if (TotalBumps > 2)
                    {
                        text += $" and {TotalBumps - 1} others";
                    }

                    return text;
                }
                else
                {
                    text = OtherBumper;

                    if (TotalBumps == 2)
                    {
                        text += " and 1 other";
                    }

                    if (TotalBumps > 2)
                    {
                        text += $" and {TotalBumps - 1} others";
                    }

                    return text;
                }
            }
        }

        /// <summary>
        /// The setter raises FistBumpText because that text embeds this name.
        /// </summary>
        public string OtherBumper
        {
            get => _otherbumper;
            private set
            {
                SetProperty(ref _otherbumper, value);
                RaisePropertyChanged(nameof(FistBumpText));
            }
        }

        /// <summary>
        /// When online, clears the list and rebuilds it from a fresh GetFeedItem call, refreshing
        /// the bump data from the same payload. If the request fails, the list stays empty and the
        /// footer keeps its last value. When offline, the list is left as it was. In every case the
        /// editor is cleared, Loading ends and HasData is re-raised, because HasData is computed
        /// from the list and is not notified anywhere else.
        /// </summary>
        public async Task LoadComments()
        {
            if (HasNetworkAccess)
            {
                ListOfComments.Clear();

                var feedItemResult = await _apiService.GetFeedItem(_feedItemId);

                if (feedItemResult.Success)
                {
                    FeedItemModel feedItem = feedItemResult.Payload;

                    UpdateBumpData(feedItem);

                    foreach (var com in feedItem.Comments)
                    {
                        // Each comment gets its own minimal profile image built from the
                        // commenting user's id, photo, pro flag and live trip link.
                        ProfileImageViewModel profileImageViewModel = new ProfileImageViewModel(com.User.UserId, com.User.ProfilePhoto, false, ProfileImageType.ShowMinimal, com.User.HasPro, com.User.LiveTripUrl, null, null);
                        ListOfComments.Add(new CommentsViewModel(com, profileImageViewModel));
                    }

                    // The footer appears only when the loaded item has at least one comment.
                    ShowFooter = feedItem.Comments.Any();
                }

            }
            else
            {
                ShowNoConnectionToast();
            }

            Comment = string.Empty;

            Loading = false;

            await RaisePropertyChanged(nameof(HasData));
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            await LoadComments();
        }

        /// <summary>
        /// MvvmCross calls this before Initialize, so the header fields and the passed-in counts
        /// are shown first. LoadComments then replaces the counts with server values.
        /// </summary>
        public void Prepare(DiscussionParams parameter)
        {
            _feedItemId = parameter.FeedItemId;
            ImagePath = parameter.ImagePath;
            TotalBumps = parameter.TotalBumps;
            BumpedByUser = parameter.BumpedByUser;
            HasTripMode = parameter.HasTripMode;
            DisplayName = parameter.DisplayName;
            FeedItemDate = parameter.FeedItemDate;
            ProfileImageViewModel = parameter.ProfileImageViewModel;
            // Rewires the author's photo so tapping it opens that user's profile through
            // ViewProfile.
            ProfileImageViewModel.ProfilePhotoSelectedCommand = ViewProfileCommand;
            IsTripFeed = parameter.IsTripFeed;
            ModeImage = parameter.ModeIcon;
            FeedItemName = parameter.FeedItemName;
            TripFeedItemReplayUrl = parameter.TripFeedItemReplayUrl;

            IsBadgeFeed = parameter.IsBadgeFeed;
            Badge = parameter.Badge;
            BadgeType = parameter.BadgeType;
            Brand = parameter.Brand;
            Level = parameter.Level;
            BadgeBackgroundColor = parameter.BadgeBackgroundColor;
            BadgeIcon = parameter.BadgeIcon;

            IsChallengeFeed = parameter.IsChallengeFeed;
            Challenge = parameter.Challenge;

            TotalComments = parameter.TotalComments;
            CommentedByUser = parameter.CommentedByUser;
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // The handler is attached while the view is visible and detached in ViewDisappearing,
            // so offline toasts only appear on screen.
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();

            Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
        }

        private void ShowNoConnectionToast()
        {
            InvokeToast("No Internet Connection", null, "FontAwesome5BrandsRegular", "#000000");
        }

        /// <summary>
        /// Reacts only to losing internet access; regaining it shows nothing and does not reload.
        /// </summary>
        private void Connectivity_ConnectivityChanged(object sender, Xamarin.Essentials.ConnectivityChangedEventArgs e)
        {
            if (!HasNetworkAccess)
            {
                InvokeToast("No Internet Connection", null, "FontAwesome5BrandsRegular", "#000000");
            }
        }

        async Task ViewProfile()
        {
            if (HasNetworkAccess)
            {
                // Opens the author's profile, passing their user id as a string.
                await NavigationService.Navigate<Profile.OtherUserProfileViewModel, string>(ProfileImageViewModel.UserId.ToString());
            }
            else
            {
                ShowNoConnectionToast();
            }
        }

        async Task ShowExpandTripFeed()
        {
            if (HasNetworkAccess)
            {
                await NavigationService.Navigate<EmbeddedWebViewViewModel, EmbeddedWebViewBundle>(new EmbeddedWebViewBundle(TripFeedItemReplayUrl, true));
            }
            else
            {
                ShowNoConnectionToast();
            }
        }

        private async Task ShowBadgeDetails()
        {
            if (HasNetworkAccess)
            {
                // Builds a one-entry map. The key is a UserBadge rebuilt from the stored brand,
                // level and type; the value is that brand's themed experience data.
                var earnedBundle = new BadgeEarnedBundle(
                    new System.Collections.Generic.Dictionary<UserBadge, ThemedExperienceData>
                    {
                        { new UserBadge {  Brand = this.Brand, Level = this.Level, Type = this.BadgeType}, ThemedExperienceData.ThemedExperienceForBrand(this.Brand)
                   }}, false);

                await NavigationService.Navigate<BadgeEarnedViewModel, BadgeEarnedBundle>(earnedBundle);
            }
            else
            {
                ShowNoConnectionToast();
            }
        }

        async Task ShowChallengeDetails()
        {
            if (HasNetworkAccess)
            {
                // Passes along the challenge object received in Prepare; nothing is fetched here.
                var challengeBundle = new MyChallengeDetailsBundle { Challenge = Challenge };
                await NavigationService.Navigate<MyChallengeDetailsViewModel, MyChallengeDetailsBundle>(challengeBundle);

            }
            else
            {
                ShowNoConnectionToast();
            }
        }

        /// <summary>
        /// Ignores blank or whitespace-only text without touching Loading. If the save fails,
        /// Loading is reset and the typed text stays in the editor. On success, LoadComments
        /// reloads the list, which also clears Comment and Loading.
        /// </summary>
        async Task SaveComment()
        {
            if (HasNetworkAccess)
            {
                if (String.IsNullOrWhiteSpace(Comment)) { return; }

                Loading = true;

                var saveCommentResult = await _apiService.CommentOnFeedItem(_feedItemId, Comment);
                if (saveCommentResult.Failure) { Loading = false; return; }

                await LoadComments();

                Comment = string.Empty;
            }
            else
            {
                ShowNoConnectionToast();
            }
        }
        protected async Task ViewBumpList()
        {
            if (HasNetworkAccess)
            {
                await NavigationService.Navigate<UserListofFistBumpViewModel, UserListofFistBumpParams>(new UserListofFistBumpParams(_feedItemId));
            }
            else
            {
                ShowNoConnectionToast();
            }
        }

        /// <summary>
        /// Flips the bump state locally before the API call so the icon and counts change at once.
        /// If the call fails, a second toggle restores the earlier count and flag. On success the
        /// server's values replace the local ones. For example, 3 bumps not by the user become 4 by
        /// the user locally, then whatever the server returns.
        /// </summary>
        private async Task BumpFeedItem()
        {
            if (HasNetworkAccess)
            {
                ToggleBumpIcon();

                var updatedFeedItemResult = await _apiService.BumpFeedItem(_feedItemId);

                if (updatedFeedItemResult.Failure)
                {
                    ToggleBumpIcon();
                    return;
                }

                FeedItemModel feedItem = updatedFeedItemResult.Payload;
                UpdateBumpData(feedItem);
            }
            else
            {
                ShowNoConnectionToast();
            }
        }

        /// <summary>
        /// Copies the server's counts and flags; these are the values CloseAsync returns to the
        /// caller.
        /// </summary>
        private void UpdateBumpData(FeedItemModel feedItem)
        {
            BumpedByUser = feedItem.BumpedByUser;
            TotalBumps = feedItem.TotalBumps;
            TotalComments = feedItem.TotalComments;
            CommentedByUser = feedItem.CommentedByUser;
            OtherBumper = feedItem.OtherBumper;
        }

        /// <summary>
        /// Adjusts the count from the current flag, then flips the flag. If already bumped, 5
        /// becomes 4 and BumpedByUser becomes false; otherwise 4 becomes 5 and it becomes true. Two
        /// calls restore both values.
        /// </summary>
        private void ToggleBumpIcon()
        {
            if (BumpedByUser)
            {
                TotalBumps--;
            }
            else
            {
                TotalBumps++;
            }

            BumpedByUser = !BumpedByUser;
        }

        bool _showFooter = false;
        /// <summary>
        /// Set only from LoadComments, after a successful fetch.
        /// </summary>
        public bool ShowFooter
        {
            get => _showFooter;
            private set
            {
                SetProperty(ref _showFooter, value);
            }

        }

        public bool AdjustEditorLayout
        {
            get => _adjustEditorLayout;
            set => SetProperty(ref _adjustEditorLayout, value);
        }

        public TaskCompletionSource<object> CloseCompletionSource { get; set; }
        /// <summary>
        /// Closes with the latest comment and bump counts and flags so the opening screen can
        /// update its feed item to match.
        /// </summary>
        protected override async Task CloseAsync()
        {
            await NavigationService.Close(this, new DiscussionResult(TotalComments, TotalBumps, CommentedByUser, BumpedByUser));
        }
    }
}
