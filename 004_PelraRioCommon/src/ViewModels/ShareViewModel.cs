/*
 * Runs a share screen that sends something to chosen friends, as a plain text share, or to
 * Facebook, and reports which of these happened when it closes. Through Prepare, the caller passes
 * a title, a message, a URL and a function that performs the friend share. Initialize then loads
 * the user's friends and wraps each one as a selectable row. Tapping a row toggles its selection
 * and keeps ShareToFriendsEnabled in step with whether any row is selected. Each share path sets
 * its own flag, and CloseAsync hands all three flags back as a ShareResult.
 */
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Media;
using PelraRio.Common.ViewModels.Friends;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PelraRio.Common.ServiceDefinition;
using JalvoTro.Shared.Enums;
using Nito.AsyncEx;

namespace PelraRio.Common.ViewModels
{
    public class ShareViewModel :
		ViewModelBase,
		IMvxViewModel<ShareParams, ShareResult>
    {
        private readonly FriendsDataService _friendsDataService;
        private readonly IShareService _shareService;
        private readonly MediaService _mediaService;

        private bool _shareToFriendsEnabled;

        private string _shareTitle;
        private string _shareMessage;
        private string _url;
        /// <summary>
        /// Supplied by the caller in Prepare; ShareToFriends passes it the selected friends' user
        /// ids and treats a failed result as an error.
        /// </summary>
        private Func<IEnumerable<Guid>, Task<ApiServiceResult>> _shareToFriendsFunc;

        /// <summary>
        /// Set by the share actions and read only in CloseAsync to build the result.
        /// </summary>
        private bool _sharedViaFacebook;
        private bool _sharedViaLink;
        private bool _sharedToFriends;

        public string Title => "Share";
		private List<SelectFriendViewModel> _friends = new List<SelectFriendViewModel>();
        public List<SelectFriendViewModel> Friends
        {
            get { return _friends; }
            set { SetProperty(ref _friends, value); }
        }

        public bool ShareToFriendsEnabled
        {
            get { return _shareToFriendsEnabled; }
            set { SetProperty(ref _shareToFriendsEnabled, value); }
        }

		private bool _showEmptyState = true;
        public bool ShowEmptyState
        {
            get { return _showEmptyState; }
            set { SetProperty(ref _showEmptyState, value); }
        }

        private string _emptyStateText;
        public string EmptyStateText
        {
            get { return _emptyStateText; }
            set { SetProperty(ref _emptyStateText, value); }
        }

        public string ShareToFriendsButtonText => "Share to Friends";
        /// <summary>
        /// Each read of these command properties builds a new command object.
        /// </summary>
        public IMvxAsyncCommand ShareToFriendsCommand => new MvxAsyncCommand(ShareToFriends);
		public string ShareLinkButtonText => "Share as Link";
		public IMvxAsyncCommand ShareLinkCommand => new MvxAsyncCommand(ShareLink);

		public IMvxCommand<SelectFriendViewModel> FriendSelectedCommand =>
			new MvxCommand<SelectFriendViewModel>(f => FriendTapped(f));

		
        public string ShareOnFacebookButtonText => "Share on Facebook";
        public IMvxAsyncCommand ShareOnFacebookCommand => new MvxAsyncCommand(ShareOnFacebook);

        public ShareViewModel(
			FriendsDataService friendsDataService,
			IShareService shareService,
			MediaService mediaService)
        {
            _friendsDataService = friendsDataService;
            _shareService = shareService;
            _mediaService = mediaService;
        }

        /// <summary>
        /// While friends load, or if loading fails, the empty state stays shown with a status text;
        /// it is hidden only when at least one friend comes back.
        /// </summary>
        public override async Task Initialize()
        {
            ShowEmptyState = true;
            EmptyStateText = "Loading...";

			// The Guid constructor throws if the stored user id is not in a valid Guid format.
			var friendsResult = await _friendsDataService.GetAllFriends(new Guid(LoginManager.UserId));
            
            if (friendsResult.Failure)
            {
                LoggingService.LogException(new ShareException(friendsResult.FailureMessage));
                EmptyStateText = "Failed to load friends";
                return;
            }

			var friendModels = friendsResult.Payload
                .Select(m => ToShareFriend(m))
                .ToList();

            Friends = friendModels;

            if (Friends.Any())
            {
                ShowEmptyState = false;
            }
            else
            {
                EmptyStateText = "No friends found";
            }
        }

        /// <summary>
        /// Rows start unselected with a placeholder image name. If the friend has a profile photo,
        /// it is fetched in the background and swapped in only when the fetch succeeds.
        /// </summary>
        private SelectFriendViewModel ToShareFriend(JalvoTro.Web.Api.Models.Profile.ProfileModel friendModel)
        {
            var shareFriendVM = new SelectFriendViewModel()
            {
                Handle = friendModel.Handle,
                Name = $"{friendModel.FirstName} {friendModel.LastName}",
                Selected = false,
                ImagePath = "profile_icon",
                UserId = friendModel.UserId
            };

            if (!string.IsNullOrWhiteSpace(friendModel.ProfilePhoto))
            {
                // Not awaited, so the list is built without waiting on photos, and ImagePath
                // changes later from a background task.
                Task.Run(async () =>
                {
                    var result = await _mediaService.GetOtherUserPhotoPath(friendModel.ProfilePhoto, friendModel.UserId.ToString());
                    if (result.Success)
                    {
                        shareFriendVM.ImagePath = result.Payload;
                    }
                }).Ignore();
            }

            // Selecting a row always enables sharing. Deselecting must scan all rows, since others
            // may still be selected. The scan reads Friends, which is assigned only after all rows
            // are built, so it runs only once taps arrive.
            shareFriendVM.TappedCommand = new MvxCommand(() =>
            {
                shareFriendVM.Selected = !shareFriendVM.Selected;
                
                if (shareFriendVM.Selected)
                {
                    ShareToFriendsEnabled = true;
                }
                else
                {
                    ShareToFriendsEnabled = Friends.Any(f => f.Selected);
                }
            });

            return shareFriendVM;
        }

		public TaskCompletionSource<object> CloseCompletionSource { get; set; }
        
        /// <summary>
        /// MvvmCross calls Prepare with the navigation parameter before Initialize, so these fields
        /// are filled before any command can run.
        /// </summary>
        public void Prepare(ShareParams parameter)
        {
            _shareTitle = parameter.Title;
            _shareMessage = parameter.Message;
            _shareToFriendsFunc = parameter.ShareToFriendsFunc;
            _url = parameter.Url;
        }

        /// <summary>
        /// Closing returns the three flags as they stand, so a path that was never used reports
        /// false.
        /// </summary>
        protected override async Task CloseAsync()
        {
            await NavigationService.Close(this, new ShareResult(
                sharedViaFacebook: _sharedViaFacebook,
                sharedToFriends: _sharedToFriends,
                sharedViaLink: _sharedViaLink));
        }

        private async Task ShareToFriends()
        {
            // A deferred query: Any and the id projection each evaluate it again, so both see the
            // selection as it is at that moment.
            var selectedFriends = Friends.Where(f => f.Selected);
            // With no friend selected, the command does nothing and shows no message.
            if (!selectedFriends.Any()) return;

            try
            {
                InvokeShowProgress("Sharing...", null);

                // A failed ApiServiceResult is treated the same as a thrown exception.
                var shareResult = await _shareToFriendsFunc.Invoke(selectedFriends.Select(f => f.UserId)).ConfigureAwait(true);
                if (shareResult.Failure)
                {
                    throw new ShareException(shareResult.FailureMessage);
                }

                InvokeHideProgress();
                await ShowAcknowledgement("Shared", "Shared successfully.");
                // Set only after the success acknowledgement, so any failure above leaves it
                // false.
                _sharedToFriends = true;
            }
            catch (Exception e)
            {
                LoggingService.LogException(new ShareException("Failed to share to friends", e));
                InvokeHideProgress();
                await ShowAcknowledgement("Error", "Error sharing to friends.");
            }
        }

        private Task ShareLink()
        {
            // The flag is set before the text share starts, so it does not depend on how the share
            // call turns out.
            _sharedViaLink = true;
            return _shareService.ShareText(_shareTitle, _shareMessage);
        }

        private async Task ShareOnFacebook()
        {
            // When the Facebook app is missing, the user is told and the flag stays false.
            if (!_shareService.CanShareFacebook)
            {
                await ShowAcknowledgement(
                    "Facebook App not installed",
                    "Please install the Facebook App to share via Facebook.");
                return;
            }
            _sharedViaFacebook = true;
            _shareService.ShareFacebook(_url);
        }

        /// <summary>
        /// Runs the row's own toggle command, so selecting through the list and tapping the row
        /// behave the same.
        /// </summary>
        private void FriendTapped(SelectFriendViewModel friend)
        {
            friend.TappedCommand?.Execute();
        }

        private class ShareException : Exception
        {
            public ShareException(string message) : base(message) { }
            public ShareException(string message, Exception innerException) : base(message, innerException) { }
        }
    }

    public class ShareParams
    {
        public string Title { get; }
        public string Message { get; }
        public string Url { get; }
        public Func<IEnumerable<Guid>, Task<ApiServiceResult>> ShareToFriendsFunc { get; }

        public ShareParams(string title, string message, string url, Func<IEnumerable<Guid>, Task<ApiServiceResult>> shareToFriendsFunc)
        {
            Title = title;
            Message = message;
            Url = url;
            ShareToFriendsFunc = shareToFriendsFunc;
        }
    }

    public class ShareResult
    {
        /// <summary>
        /// True when any one of the three share paths ran.
        /// </summary>
        public bool Shared => SharedViaFacebook || SharedToFriends || SharedViaLink;
        public bool SharedViaFacebook { get; }
        public bool SharedToFriends { get; }
        public bool SharedViaLink { get; }

        public ShareResult(bool sharedViaFacebook, bool sharedToFriends, bool sharedViaLink)
        {
            SharedViaFacebook = sharedViaFacebook;
            SharedToFriends = sharedToFriends;
            SharedViaLink = sharedViaLink;
        }
    }
}
