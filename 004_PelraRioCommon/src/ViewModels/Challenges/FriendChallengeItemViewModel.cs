/*
 * List item for one challenge participation that also keeps the id of the user it belongs to, so a
 * selection can be traced back to that user.
 */
using PelraRio.Domain.Tournaments;

namespace PelraRio.Common.ViewModels.Challenges
{
    public class FriendChallengeItemViewModel : ChallengeItemViewModel
    {
        public string UserId { get; }

        public FriendChallengeItemViewModel(string userId, Participation participation, bool isAddItem = false) : base(participation, isAddItem)
        {
            UserId = userId;
        }
    }
}
