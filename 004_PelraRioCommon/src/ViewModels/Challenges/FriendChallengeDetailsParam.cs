/*
 * Carries a user id together with a participation as one immutable value; only the constructor
 * sets them, and either may be null.
 */
using PelraRio.Domain.Tournaments;

namespace PelraRio.Common.ViewModels.Challenges
{
    public class FriendChallengeDetailsParam
    {
        public string UserId { get; }
        public Participation Participation { get; }

        public FriendChallengeDetailsParam(string userId, Participation participation)
        {
            UserId = userId;
            Participation = participation;
        }
    }
}
