/*
 * Notification kinds with fixed values 0 to 4; FriendRequest is the default.
 */
namespace JalvoTro.Shared.Enums
{
    public enum NotificationTypeEnum
    {
        FriendRequest = 0,
        FeedItemComment = 1,
        FeedItemBump = 2,
        TripComplete = 3,
        TripShared = 4

    }
}
