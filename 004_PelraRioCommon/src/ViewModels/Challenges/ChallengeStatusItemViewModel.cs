using PelraRio.Domain.Tournaments;

namespace PelraRio.Common.ViewModels.Challenges
{
    /// <summary>
    /// This model defines the status of the challenge, which then is 
    /// used in a grouped list view for binding.
    /// </summary>
    public class ChallengeStatusItemViewModel
    {
        /// <summary>
        /// The challenge item.
        /// </summary>
        public ChallengeListItemViewModel ChallengeItemModel { get; private set; }
        
        /// <summary>
        /// The challenge's status.
        /// </summary>
        public TournamentStatus Status { get; set; }

        /// <summary>
        /// Instantiate the model with the challenge item and the status.
        /// </summary>
        /// <param name="challengeItem">The challenge item.</param>
        /// <param name="status">The status of the challenge.</param>
        public ChallengeStatusItemViewModel(ChallengeListItemViewModel challengeItem, TournamentStatus status)
        {
            // The status is stored apart from the item and may be changed afterwards through the
            // public setter.
            ChallengeItemModel = challengeItem;
            Status = status;
        }
    }
}
