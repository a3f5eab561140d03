/*
 * Relationship state with another user, with pending requests split by direction, or blocked.
 */
namespace PelraRio.Common.ViewModels.Friends
{
    public enum FriendStatus
    {
        Accepted,
        PendingOutgoing,
        PendingIncoming,
        Blocked
    }
}
