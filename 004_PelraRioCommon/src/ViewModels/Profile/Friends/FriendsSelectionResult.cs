/*
 * Holds the profile image view models of the friends that were picked, turned into an array with
 * SafeToArray when the result is built.
 */
using PelraRio.Common.ViewModels.Profile.Header;
using System.Collections.Generic;

namespace PelraRio.Common.ViewModels.Profile.Friends
{
    public class FriendsSelectionResult
    {
        public ProfileImageViewModel[] SelectedFriends { get; }

        public FriendsSelectionResult(IEnumerable<ProfileImageViewModel> selectedFriends, bool isFishingWithCommandExecute = true)
        {
            SelectedFriends = selectedFriends.SafeToArray();
        }
    }
}
