/*
 * Friendship states with Requested at zero, so the default value is Requested.
 */
namespace JalvoTro.Shared.Enums
{
    public enum FriendshipStatus
    {
        Requested = 0,
        Accepted,
        Blocked
    }
}
