/*
 * Presents one feed entry to the view. The constructor copies bump and comment counts and flags
 * from a feed model. The private setters raise change notifications for the derived label text and
 * colours, so bindings refresh together. Bumping is optimistic: the local state flips first, the
 * API is called, and on failure the same flip runs again to undo it, while on success the server
 * values overwrite the local ones. Opening the discussion page awaits its result and copies the
 * counts and flags back. Subclasses supply the discussion parameters.
 */
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Style;
using PelraRio.Common.ViewModels.Discussion;
using PelraRio.Common.ViewModels.Profile;
using PelraRio.Common.ViewModels.Profile.Friends;
using JalvoTro.Web.Api.Models.Feed;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PelraRio.Common.ViewModels.Common
{
    public abstract class FeedItemViewModel : MvvmCross.ViewModels.MvxViewModel
    {
        /// <summary>
        /// Resolved when the field is initialized, so the navigation service must be registered in
        /// the IoC container before any instance is built, including through the parameterless
        /// constructor.
        /// </summary>
        protected readonly IMvxNavigationService NavigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
        private readonly ApiService _apiService = Mvx.IoCProvider.Resolve<ApiService>();

        private string _imagePath;

        private int _totalBumps;
        private bool _bumpedByUser;

        private int _totalComments;
        private bool _commentedByUser;

        private bool _hasTripMode = false;
        private bool _canExecuteViewProfileCommand;

        public FeedItemViewModel()
        {
        }

        /// <summary>
        /// Read on every get of BumpColor and CommentColor; subclasses can override it to supply
        /// another palette.
        /// </summary>
        public virtual IPageColorPalette ColorPalette =>
            Mvx.IoCProvider.Resolve<IAppColorPalette>().DefaultPagePalette;

        public FeedItemViewModel(
            ProfileImageViewModel profileImageViewModel,
            FeedItemModel feedItemModel,
            string displayName,
            FeedControlsGroupViewModel.FeedTypeEnum feedType)
        {
            ProfileImageViewModel = profileImageViewModel;

            // Outside a Profile feed, tapping the author's photo runs ViewProfileCommand. On a
            // Profile feed the photo's command is left unset and CanExecuteViewProfileCommand
            // stays false.
            if (feedType != FeedControlsGroupViewModel.FeedTypeEnum.Profile)
            {
                CanExecuteViewProfileCommand = true;
                profileImageViewModel.ProfilePhotoSelectedCommand = ViewProfileCommand;
            } 
            else
            {
                CanExecuteViewProfileCommand = false;
            }

            DisplayName = displayName;
            // Long month name, two-digit day and four-digit year, formatted with the current
            // culture.
            FeedItemDate = feedItemModel.Timestamp.ToString("MMMM dd, yyyy");

            FeedItemId = feedItemModel.FeedItemId;

            // These go through the private setters so the text and colour notifications fire as
            // well.
            TotalBumps = feedItemModel.TotalBumps;
            BumpedByUser = feedItemModel.BumpedByUser;

            TotalComments = feedItemModel.TotalComments;
            CommentedByUser = feedItemModel.CommentedByUser;
        }

        /// <summary>
        /// Each get builds a new command instance.
        /// </summary>
        public IMvxAsyncCommand BumpCommand =>
            new MvxAsyncCommand(BumpFeedItem);

        /// <summary>
        /// Example: with BumpedByUser false and TotalBumps 4, the first toggle shows true and 5. If
        /// the API fails, the second toggle restores false and 4. On success the payload replaces
        /// both values and also refreshes TotalComments.
        /// </summary>
        private async Task BumpFeedItem()
        {
            // Update UI as if we have valid result.
            HandleBumpTapUIAndAPIFailure();

            // Now take action.
            ApiServiceResult<FeedItemModel> updatedFeedItemResult = await _apiService.BumpFeedItem(FeedItemId);

            // Handle failure. Reset UI.
            if (updatedFeedItemResult.Failure)
            {
                HandleBumpTapUIAndAPIFailure();
                return;
            }

            // Update UI with actual result data.
            BumpedByUser = updatedFeedItemResult.Payload.BumpedByUser;
            TotalBumps = updatedFeedItemResult.Payload.TotalBumps;
            TotalComments = updatedFeedItemResult.Payload.TotalComments;
        }

        /// <summary>
        /// Serves both to apply a tap and to undo it, because running it twice restores the prior
        /// state. The branch reads the old flag before it is flipped, so the count must change
        /// first.
        /// </summary>
        private void HandleBumpTapUIAndAPIFailure()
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

        public string ImagePath
        {
            get => _imagePath;
            set => SetProperty(ref _imagePath, value, nameof(ImagePath));
        }

        public bool HasTripMode
        {
            get => _hasTripMode;
            set => SetProperty(ref _hasTripMode, value, nameof(HasTripMode));
        }

        public int TotalBumps
        {
            get => _totalBumps;
            private set
            {
                // SetProperty notifies for TotalBumps only; TotalBumpsText has no backing field,
                // so its change is raised here.
                SetProperty(ref _totalBumps, value);
                RaisePropertyChanged(() => TotalBumpsText);
            }
        }

        public string TotalBumpsText
        {
            get
            {
                // For example, 0 gives "Bump", 1 gives "1 Bump" and 7 gives "7 Bumps".
                if (TotalBumps == 0) return "Bump";
                else if (TotalBumps == 1) return "1 Bump";

                return $"{TotalBumps} Bumps";
            }
        }

        public bool BumpedByUser
        {
            get => _bumpedByUser;
            private set
            {
                // BumpColor is computed from this flag, so its change is raised with it.
                SetProperty(ref _bumpedByUser, value);
                RaisePropertyChanged(() => BumpColor);
            }
        }

        public Color BumpColor
        {
            get
            {
                // Uses the primary colour once the user has bumped, and the palette's text colour
                // otherwise.
                return BumpedByUser ? ColorPalette.PrimaryColor : ColorPalette.PrimaryTextPalette.Color;
            }
        }

        public int TotalComments
        {
            get => _totalComments;
            private set
            {
                // Keeps TotalCommentsText in step, as TotalBumps does for its text.
                SetProperty(ref _totalComments, value);
                RaisePropertyChanged(() => TotalCommentsText);
            }
        }

        public string TotalCommentsText
        {
            get
            {
                if (TotalComments == 0) return "Comment";
                else if (TotalComments == 1) return "1 Comment";

                return $"{TotalComments} Comments";
            }
        }

        public bool CommentedByUser
        {
            get => _commentedByUser;
            private set
            {
                // CommentColor follows this flag and uses the same colour rule as BumpColor.
                SetProperty(ref _commentedByUser, value);
                RaisePropertyChanged(() => CommentColor);
            }
        }

        public Color CommentColor
        {
            get
            {
                return CommentedByUser ? ColorPalette.PrimaryColor : ColorPalette.PrimaryTextPalette.Color;
            }
        }

        public string DisplayName { get; set; }
        public string FeedItemDate { get; set; }

        public ProfileImageViewModel ProfileImageViewModel { get; set; }

        /// <summary>
        /// Each access creates a new command whose can-execute reads CanExecuteViewProfileCommand
        /// when it is evaluated. The constructor hands one such instance to the profile image.
        /// </summary>
        public MvxAsyncCommand ViewProfileCommand { get => new MvxAsyncCommand(ViewProfile, () => CanExecuteViewProfileCommand); }

        protected Task ViewProfile()
        {
            // Passes the author's user id, as a string, to the other-user profile page.
            return NavigationService.Navigate<OtherUserProfileViewModel, string>(ProfileImageViewModel.UserId.ToString());
        }


        public IMvxAsyncCommand CommentDiscussionTappedCommand =>
            new MvxAsyncCommand(ShowCommentDiscussion);

        public long FeedItemId { get; }

        /// <summary>
        /// Awaits the discussion page's result and copies all four values back through the private
        /// setters. Comments made or bumps toggled there then show in the feed with updated labels
        /// and colours.
        /// </summary>
        public async Task ShowCommentDiscussion()
        {
            DiscussionParams discussionParams = CreateDiscussionParams();
            DiscussionResult discussionResult = await NavigationService.Navigate<DiscussionViewModel, DiscussionParams, DiscussionResult>(discussionParams);

            TotalComments = discussionResult.TotalComments;
            TotalBumps = discussionResult.TotalBumps;
            CommentedByUser = discussionResult.CommentedByUser;
            BumpedByUser = discussionResult.BumpedByUser;
        }

        /// <summary>
        /// Each concrete feed item builds the parameters the discussion page needs.
        /// </summary>
        protected abstract DiscussionParams CreateDiscussionParams();

        public bool CanExecuteViewProfileCommand
        {
            get => _canExecuteViewProfileCommand;
            set
            {
                SetProperty(ref _canExecuteViewProfileCommand, value);
            }
        }
    }
}
