using System.Collections.Generic;
using PelraRio.Domain.Tournaments;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.Challenges
{
    /// <summary>
    /// This model groups the status of the challenge for the viewmodel.
    /// </summary>
    public class ChallengeStatusGroupViewModel
    {
        /// <summary>
        /// Returns the challenge status.
        /// </summary>
        public TournamentStatus ChallengeStatus { get; private set; }

        /// <summary>
        /// The section description.
        /// </summary>
        public string SectionName { get; private set; }

        /// <summary>
        /// All the challenges with the same status grouped.
        /// </summary>
        public MvxObservableCollection<ChallengeListItemViewModel> Items { get; private set; }

        /// <summary>
        /// Instantiate the model with the required items.
        /// </summary>
        /// <param name="status">The challenge status.</param>
        /// <param name="items">The collection of challenges that has the same status.</param>
        public ChallengeStatusGroupViewModel(TournamentStatus status, IEnumerable<ChallengeListItemViewModel> items)
        {
            ChallengeStatus = status;
            // Order of items is kept as given, so callers sort before building the group.
            Items = items.SafeToObservableCollection();

            //Set the section name for the section header.
            switch (ChallengeStatus)
            {
                case TournamentStatus.Live:
                    SectionName = "Active Challenges";
                    break;
                case TournamentStatus.Ended:
                    SectionName = "Past Challenges";
                    break;
                case TournamentStatus.Upcoming:
                    SectionName = "Upcoming Challenges";
                    break;
                default:
                    throw new System.NotImplementedException("Implement me");
            }
        }
    }
}
