/*
 * Shows the user's participations in three status sections: live, upcoming and past. Subclasses
 * supply the participations and what happens when a row is chosen. A load runs each time the view
 * is appearing and again from RefreshDataCommand, and it rebuilds every group from scratch. The
 * whole section list is replaced at once, and IsLoadingFreshData stays true while a load runs.
 */
using PelraRio.Common.Services.Media;
using PelraRio.Common.Services.Data;
using PelraRio.Domain.Tournaments;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;

namespace PelraRio.Common.ViewModels.Challenges
{
    public abstract class ChallengesViewModel : ViewModelBase
    {
        #region Fields

        private readonly MediaService _mediaService = Mvx.IoCProvider.Resolve<MediaService>();
        protected readonly ChallengeDataService _challengeDataService;

        private bool _isLoadingFreshData;
        private MvxObservableCollection<ChallengeStatusGroupViewModel> _allChallenges = new MvxObservableCollection<ChallengeStatusGroupViewModel>();

        #endregion

        #region Bindable Properties

        public bool IsLoadingFreshData { get => _isLoadingFreshData; set => SetProperty(ref _isLoadingFreshData, value); }
        public MvxObservableCollection<ChallengeStatusGroupViewModel> AllChallenges { get => _allChallenges; set => SetProperty(ref _allChallenges, value); }

        public abstract string Title { get; }
        public IMvxCommand RefreshDataCommand => new MvxCommand(LoadChallenges);

        #endregion

        #region Methods

        public ChallengesViewModel(ChallengeDataService challengeDataService)
        {
            _challengeDataService = challengeDataService;
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            LoadChallenges();
        }

        private void LoadChallenges()
        {

            try
            {
                IsLoadingFreshData = true;
                var challenges = GetParticipatingChallenges();

                // The participations are filtered once per group, so a deferred sequence from
                // GetParticipatingChallenges is evaluated three times. Every row is built from a
                // participation, so each row has Accepted true. Past challenges are sorted by
                // latest end first.
                var pastList = new ChallengeStatusGroupViewModel(TournamentStatus.Ended, challenges.Where(c => c.Challenge.Status == TournamentStatus.Ended).Select(i => 
                new ChallengeListItemViewModel(i.Challenge, i, _mediaService)).OrderByDescending(f => f.Challenge.End));

                // Sorted by start ascending, so the challenge beginning soonest comes first.
                var upcomingList = new ChallengeStatusGroupViewModel(TournamentStatus.Upcoming, challenges.Where(c => c.Challenge.Status == TournamentStatus.Upcoming).Select(i => 
                    new ChallengeListItemViewModel(i.Challenge, i, _mediaService)).OrderBy(f => f.Challenge.Start));
                                                                                          
                // Sorted by end ascending, so the challenge closing soonest is on top. A
                // participation whose status is none of the three appears in no section.
                var ongoingList = new ChallengeStatusGroupViewModel(TournamentStatus.Live, challenges.Where(c => c.Challenge.Status == TournamentStatus.Live).Select(i => 
                    new ChallengeListItemViewModel(i.Challenge, i, _mediaService)).OrderBy(f => f.Challenge.End));

                // The sections appear in this order: live, then upcoming, then past.
                var temp = new List<ChallengeStatusGroupViewModel>
                { ongoingList, upcomingList, pastList};

                AllChallenges.ReplaceWith(temp);
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                // A cancellation is swallowed and leaves the earlier sections in place. Any other
                // exception propagates, but only after this clears the busy flag.
                IsLoadingFreshData = false;
            }
        }

        protected abstract System.Collections.Generic.IEnumerable<Participation> GetParticipatingChallenges();
        protected abstract Task ChallengeSelected(ChallengeListItemViewModel vm);

        #endregion

        #region Commands       

        public IMvxAsyncCommand<ChallengeListItemViewModel> ChallengeSelectedCommand => new MvxAsyncCommand<ChallengeListItemViewModel>(ChallengeSelected);

        #endregion
    }
}
