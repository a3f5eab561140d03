/*
 * Shows and changes the current user's friendship with one other user, as the label and action of
 * a single button. The constructor works out the starting state from the friend flag and any
 * pending request. The command's handler calls the static friends service for the current state,
 * or navigates to that user's profile. Each state change goes through SetRelationship, which also
 * refreshes the computed button properties.
 */
using System;
using System.Threading.Tasks;
using JalvoTro.Web.Api.Models.Profile;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Style;
using PelraRio.Common.ViewModels.Profile;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.Friends
{
    public class RelationshipViewModel : MvxViewModel
    {

        //
        // Services
        //

        private static readonly FriendsDataService _friendsDataService = Mvx.IoCProvider.Resolve<FriendsDataService>();

        //
        // Payload
        //

        public virtual IPageColorPalette ColorPalette => Mvx.IoCProvider.Resolve<IAppColorPalette>().DefaultPagePalette;

        //
        // Presentation
        //

        public MvxAsyncCommand RelationshipCommand => new MvxAsyncCommand(ChangeRelationship);

        public IMvxCommand<NotificationItemViewModel> FriendRequestCommand { get; set; }

        public string RequestButtonText
        {
            // Friend shows "Unfriend" only when ShowUnfriend is set; any value outside the four
            // members throws.
            get => Relationship switch
            {
                RelationshipEnum.None => "Add Friend",
                RelationshipEnum.OutboundRequest => "Pending",
                RelationshipEnum.InboundRequest => "Accept",
                RelationshipEnum.Friend => ShowUnfriend ? "Unfriend" : "Friend",
                _ => throw new ArgumentOutOfRangeException(nameof(Relationship)),
            };
        }

        public RelationshipEnum Relationship
        {
            get => _relationship;
            // SetProperty notifies only Relationship; the dependent RequestButtonText and
            // IsPrimaryAction are raised separately by whoever changes it.
            set => SetProperty(ref _relationship, value);
        }

        public string UserId { get; }
        public NotificationItemViewModel NotificationItem { get; }

        public bool IsSelf { get; private set; }

        /// <summary>
        /// Hidden when the profile is the logged-in user's own, which the constructor decides by
        /// comparing user ids.
        /// </summary>
        public bool HideButton => IsSelf;

        /// <summary>
        /// True when pressing the button sends or accepts a request, as opposed to viewing, waiting
        /// or unfriending.
        /// </summary>
        public bool IsPrimaryAction => Relationship == RelationshipEnum.None || Relationship == RelationshipEnum.InboundRequest;

        //
        // Logic
        //

        private RelationshipEnum _relationship;

        private bool IsFriend { get; set; }
        private bool FromNotificationPage { get; set; }

        public enum RelationshipEnum
        {
            None,
            OutboundRequest,
            InboundRequest,
            Friend
        }

        //
        // Navigation
        //

        protected readonly IMvxNavigationService NavigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();

        private bool CanNavigate { get; }

        private bool ShowUnfriend { get; }

        public RelationshipViewModel(string userId, bool isFriend, ProfileModel.FriendRequest friendRequest, bool canNavigate, bool showUnfriend, bool fromNotificationPage = false, IMvxCommand<NotificationItemViewModel> friendRequestCommand = null, NotificationItemViewModel notificationItemViewModel = null)
        {
            IsSelf = LoginManager.UserId == userId;
            UserId = userId;
            IsFriend = isFriend;
            // IsFriend has to be assigned first, because SetRelationship checks it before anything
            // else.
            SetRelationship(friendRequest);
            CanNavigate = canNavigate;
            ShowUnfriend = showUnfriend;
            FriendRequestCommand = friendRequestCommand;
            FromNotificationPage = fromNotificationPage;
            NotificationItem = notificationItemViewModel;
        }

        public void AppPaletteChanged()
        {
            // Re-raises Relationship without changing it, so bindings on it refresh.
            this.RaisePropertyChanged(nameof(Relationship));
        }

        /// <summary>
        /// Priority is the friend flag, then a missing request (None), then who sent the request.
        /// For example, a request whose SourceId matches LoginManager.UserId becomes
        /// OutboundRequest and the button reads "Pending"; any other sender gives InboundRequest
        /// and "Accept".
        /// </summary>
        private void SetRelationship(ProfileModel.FriendRequest friendRequest)
        {
            try
            {
                if (IsFriend)
                {
                    Relationship = RelationshipEnum.Friend;
                    return;
                }

                if (friendRequest is null)
                {
                    Relationship = RelationshipEnum.None;
                    return;
                }

                if (friendRequest.SourceId.ToString() == LoginManager.UserId)
                {
                    Relationship = RelationshipEnum.OutboundRequest;
                }
                else
                {
                    Relationship = RelationshipEnum.InboundRequest;
                }
            }
            finally 
            {
                // In finally so the computed button properties are notified on every path,
                // including the early returns.
                this.RaisePropertyChanged(nameof(RequestButtonText));
                this.RaisePropertyChanged(nameof(IsPrimaryAction));
            }
        }

        private async Task ChangeRelationship()
        {
            ServiceResult<ProfileModel.FriendRequest> friendRequestResult;

            switch (Relationship) 
            {
                case RelationshipEnum.None:
                    friendRequestResult = await _friendsDataService.SendRequestAsync(UserId);
                    if (friendRequestResult.Success)
                    {
                        // Whatever request the service returns decides the new state; a null
                        // payload leaves it at None.
                        SetRelationship(friendRequestResult.Payload);
                    }
                    break;
                case RelationshipEnum.InboundRequest:
                    // Shows Friend at once, before the accept call returns; SetRelationship(null)
                    // reaches Friend because IsFriend is now true.
                    IsFriend = true;
                    SetRelationship(null);
                    
                    var result = await _friendsDataService.AcceptRequestAsync(UserId);
                    if (result.Success)
                    {
                        if (FromNotificationPage)
                        {
                            // Only on the notification page, where the caller's command receives
                            // this item after the accept succeeds.
                            FriendRequestCommand.Execute(NotificationItem);
                        }
                    }
                    else
                    {
                        IsFriend = false;
                        // Puts back the earlier state. Relationship is set directly here, so the
                        // two computed properties are raised by hand.
                        Relationship = RelationshipEnum.InboundRequest;
                        await this.RaisePropertyChanged(nameof(RequestButtonText));
                        await this.RaisePropertyChanged(nameof(IsPrimaryAction));
                    }
                    break;
                case RelationshipEnum.OutboundRequest:
                    // A pending outbound request has no action of its own apart from opening the
                    // profile, and only when navigation is allowed.
                    if (CanNavigate)
                    {
                        await NavigationService.Navigate<OtherUserProfileViewModel, string>(UserId);
                    }
                    break;
                case RelationshipEnum.Friend:
                    if (ShowUnfriend)
                    {
                        friendRequestResult = await _friendsDataService.UnfriendAsync(UserId);

                        if (friendRequestResult.Success)
                        {
                            // Cleared before SetRelationship so the friend check falls through; a
                            // null payload then gives None.
                            IsFriend = false;
                            SetRelationship(friendRequestResult.Payload);
                        }
                    }
                    else
                    {
                        if (CanNavigate)
                        {
                            await NavigationService.Navigate<OtherUserProfileViewModel, string>(UserId);
                        }
                    }
                    break;
            }
        }
    }
}
