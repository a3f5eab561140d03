/*
 * Feed item kinds with fixed values; Trip is zero and therefore the default.
 */
namespace JalvoTro.Shared.Enums
{
    public enum FeedItemTypeEnum
    {
        Trip = 0,
        BadgeEarned = 1,
        ChallengeAccepted = 2,
        ChallengeCompleted = 3
    }
}
