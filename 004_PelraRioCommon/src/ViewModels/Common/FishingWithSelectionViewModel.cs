/*
 * Keeps the list of trip participants, whose last entry is always the signed-in user appended by
 * AddDefaultParticipant. FishingWithCommand opens the friends picker, preselecting the list minus
 * that last entry. It then rebuilds the list from the picked friends, re-appends the user and
 * raises SelectedFishingWithChanged. Every participant's photo tap is wired back to the same
 * command, so tapping any avatar reopens the picker.
 */
using PelraRio.Common.Extensions;
using PelraRio.Common.ViewModels.Base;
using PelraRio.Common.ViewModels.Profile;
using PelraRio.Common.ViewModels.Profile.Friends;
using JalvoTro.Web.Api.Models;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using static PelraRio.Common.ViewModels.Profile.ProfileImageViewModel;
using MoreLinq;

namespace PelraRio.Common.ViewModels.Common
{
    public class FishingWithSelectionViewModel : MvxViewModel
    {
        protected readonly IMvxNavigationService NavigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();

        private MvxObservableCollection<ProfileImageViewModel> _participants = new MvxObservableCollection<ProfileImageViewModel>();

        public bool IsFishingWithSelected => Participants.Any();

        /// <summary>
        /// A list holding only the signed-in user counts as unchanged, and an empty list gives
        /// false through IsFishingWithSelected. Any other non-empty list is true.
        /// </summary>
        public bool IsFishingWithChanged => (Participants.Count == 1 && Participants[0].UserId.ToString() == LoginManager.UserId) ? false : IsFishingWithSelected;

        public MvxObservableCollection<ProfileImageViewModel> Participants => _participants;

        public event EventHandler SelectedFishingWithChanged;

        public IMvxAsyncCommand FishingWithCommand =>
            new MvxAsyncCommand(async () =>
            {
                FriendsViewParams friendsViewParams = new FriendsViewParams(
                        "Fishing With",
                        new Guid(LoginManager.UserId),
                        showStats: false,
                        allowSearch: false,
                        allowSelection: true,
                        isFishingWith: true,
                        selectedFriends: Participants.SkipLast(1).Select(p => p.UserId));

                FriendsSelectionResult fishingWith = await NavigationService.Navigate<FriendsViewModel, FriendsViewParams, FriendsSelectionResult>(friendsViewParams);

                // A null result means the picker closed without a selection, so the list and the
                // event are left untouched.
                if (fishingWith == null)
                {
                    return;
                }

                Participants.Clear();

                foreach (ProfileImageViewModel item in fishingWith.SelectedFriends)
                {
                    // Each get of FishingWithCommand builds a new command, so every avatar gets
                    // its own instance that opens the same picker.
                    item.ProfilePhotoSelectedCommand = FishingWithCommand;
                }

                Participants.AddRange(fishingWith.SelectedFriends);
                AddDefaultParticipant();

                SelectedFishingWithChanged?.Invoke(this, EventArgs.Empty);
            }, null, true);

        /// <summary>
        /// Appends without checking for an existing entry, so callers clear or replace the list
        /// first. Calling it twice leaves two entries for the user.
        /// </summary>
        public void AddDefaultParticipant()
        {
            Participants.Add(
                new ProfileImageViewModel(
                        new Guid(LoginManager.UserId),
                        string.Empty,
                        false,
                        ProfileImageType.FriendsList,
                        false,
                        profilePhotoSelectedCommand: FishingWithCommand)
                );
        }

        public void SelectParticipants(ProfileImageViewModel[] participants = null)
        {
            // Replaces the whole contents in one call before the commands are rewired and the user
            // is appended.
            Participants.ReplaceWith(participants.SafeToArray());

            foreach (ProfileImageViewModel profileImageViewModel in Participants)
            {
                profileImageViewModel.ProfilePhotoSelectedCommand = FishingWithCommand;
            }

            AddDefaultParticipant();
        }

        internal void ClearSelection()
        {
            // Only acts when friends are present; a list holding just the user, or an empty list,
            // is left as it is.
            if(Participants.Count > 1)
            {
                Participants.Clear();
                AddDefaultParticipant();
            }            
        }
    }
}
