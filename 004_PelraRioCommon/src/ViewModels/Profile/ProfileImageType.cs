/*
 * Places where a profile image appears, such as the profile, friends lists and comments.
 */
namespace PelraRio.Common.ViewModels.Profile
{
    public enum ProfileImageType
    {
        UserProfile,
        FriendsList,
        FindFriends,
        ShowMinimal,
        DiscussionComments
    }
}
