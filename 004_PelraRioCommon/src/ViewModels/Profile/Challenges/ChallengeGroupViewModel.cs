/*
 * Groups challenge items under one status label for an expandable list: the constructor records
 * the status, the expanded flag and the item count, and stores the items sorted by start.
 */
using System.Linq;
using PelraRio.Common.Extensions;
using PelraRio.Common.ViewModels.Profile.Challenges;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.Profile.Challenges
{
    public class ChallengeGroupViewModel : ViewModelBase
    {
        private MvxObservableCollection<ChallengeItemViewModel> _challenges;
        private bool _isExpanded;
        private string _status;

        public bool IsExpanded
        {
            get => _isExpanded;
            set => SetProperty(ref _isExpanded, value);
        }

        public string Status
        {
            get => _status;
            set => SetProperty(ref _status, value);
        }

        public int Count { get; set; }


        /// <summary>
        /// Combines the two values for display, so a Status of "Active" with a Count of 3 gives
        /// "Active (3)".
        /// </summary>
        public string Name => $"{Status} ({Count})";

        public MvxObservableCollection<ChallengeItemViewModel> Challenges
        {
            get => _challenges;
            set => SetProperty(ref _challenges, value);
        }

        public ChallengeGroupViewModel(string status, ChallengeItemViewModel[] challenges, bool isExpanded)
        {
            challenges = challenges.SafeToArray();
            IsExpanded = isExpanded;
            Status = status;
            // Count is taken from the array as it was passed in, so it matches the number of items
            // placed in Challenges below, which holds the earliest ChallengeStart first.
            Count = challenges.Length;
            Challenges = new MvxObservableCollection<ChallengeItemViewModel>(challenges.SafeToArray()
                .OrderBy(c => c.ChallengeStart));
        }
    }
}
