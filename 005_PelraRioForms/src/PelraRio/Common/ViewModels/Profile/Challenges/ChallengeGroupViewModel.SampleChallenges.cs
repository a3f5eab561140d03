/*
 * View model for a group of challenges: Prepare fills Challenges with two fixed sample items,
 * while Name, Challenges and IsExpanded each raise a property-changed notification when set, so
 * bound views refresh.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using PelraRio.Common.Style;

namespace PelraRio.Common.ViewModels.Profile.Challenges
{
    public class ChallengeGroupViewModel : ViewModelBase
    {

        public ChallengeGroupViewModel()
        {

        }

        public async void GetChallenges()
        {
            // Assigning a whole new collection through the property raises a single Challenges
            // notification, and each call discards whatever items were there before.
            Challenges = new MvxObservableCollection<ChallengeItemViewModel>
            {
                new ChallengeItemViewModel(new ChallengeItem("Do the thing", "You should do the thing", 20)),
                new ChallengeItemViewModel(new ChallengeItem("Do the other thing", "Do the thing that wasnt already done", 20))
            };
        }

        private string name;
        public string Name
        {
            get => name;
            set
            {
                name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        private MvxObservableCollection<ChallengeItemViewModel> challenges;
        public MvxObservableCollection<ChallengeItemViewModel> Challenges
        {
            get => challenges;
            set
            {
                challenges = value;
                RaisePropertyChanged(() => Challenges);
            }
        }

        private bool isExpanded;
        public bool IsExpanded { get => isExpanded; set { isExpanded = value; RaisePropertyChanged(() => IsExpanded); } }

        /// <summary>
        /// MvvmCross calls Prepare after construction and before the view model is shown, so the
        /// sample items exist by the time the view binds.
        /// </summary>
        public override void Prepare()
        {
            GetChallenges();
        }
    }
}
