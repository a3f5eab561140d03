/*
 * Profile tab that lists challenges in three groups: in progress, upcoming and ended. For the
 * local user, participations come synchronously from ChallengeDataService and are split by
 * challenge status. For another user, the API supplies challenge ids, which are looked up in three
 * status-specific queries. Both paths wrap each challenge in a ChallengeItemViewModel, which
 * starts its own image load. Groups are assigned through property setters so bindings refresh.
 * HasData and the two empty-state models are overrides supplied to the base profile class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PelraRio.Common.Services.Data;
using PelraRio.Domain.Tournaments;
using MvvmCross;
using MvvmCross.Plugin.Messenger;

namespace PelraRio.Common.ViewModels.Profile.Challenges
{
    public class ChallengesViewModel : BaseProfileChildViewModel
    {
        /// <summary>
        /// Resolved once when the instance is created, and read only by the local-user path.
        /// </summary>
        private readonly ChallengeDataService _challengeDataService = Mvx.IoCProvider.Resolve<ChallengeDataService>();

        private ChallengeGroupViewModel _liveChallenges;
        private ChallengeGroupViewModel _upcomingChallenges;
        private ChallengeGroupViewModel _endedChallenges;

        public string Title { get => "Challenges"; }
        public ChallengeGroupViewModel LiveChallenges { get => _liveChallenges; set => SetProperty(ref _liveChallenges, value); }
        public ChallengeGroupViewModel UpcomingChallenges { get => _upcomingChallenges; set => SetProperty(ref _upcomingChallenges, value); }
        public ChallengeGroupViewModel EndedChallenges { get => _endedChallenges; set => SetProperty(ref _endedChallenges, value); }

        /// <summary>
        /// Reads Count on all three groups. A group that has not been assigned counts as empty.
        /// </summary>
        protected override bool HasData => LiveChallenges?.Count > 0 || UpcomingChallenges?.Count > 0 || EndedChallenges?.Count > 0;

        /// <summary>
        /// A new instance is built on every read, with text addressed to the signed-in user.
        /// </summary>
        protected override EmptyProfileStateViewModel MyEmptyStateViewModel => new EmptyProfileStateViewModel
        {
            Icon = "empty-set",
            IntroText = "Go Fishing!",
            Content = "You haven’t accepted any challenges yet. Explore, accept and challenge some friends!"
        };

        /// <summary>
        /// Built on every read, so DisplayName is taken at the moment the property is read.
        /// </summary>
        protected override EmptyProfileStateViewModel OtherEmptyStateViewModel => new EmptyProfileStateViewModel
        {
            Icon = "empty-set",
            IntroText = "Uh Oh!",
            Content = DisplayName + " hasn't accepted a challenge yet."
        };

        /// <summary>
        /// Runs synchronously and returns a completed task. A failed lookup leaves all three groups
        /// as they were. Any exception is logged and swallowed, so callers never see an exception
        /// from this method.
        /// </summary>
        protected override Task LoadLocalUserData()
        {
            try
            {
                List<ChallengeItemViewModel> challenges = new List<ChallengeItemViewModel>();

                ServiceResult<IReadOnlyCollection<Participation>> userChallengesResult = _challengeDataService.GetParticipatingChallenges();
                if (userChallengesResult.Success)
                {
                    // The same payload is filtered three times by status. A participation whose
                    // challenge status is not Live, Upcoming or Ended appears in no group.
                    IEnumerable<Participation> userChallenges = userChallengesResult.Payload;

                    // Insert live challenges
                    IEnumerable<Participation> liveChallenges = userChallenges.Where(c => c.Challenge.Status == TournamentStatus.Live);
                    // Each participation is passed along with its own challenge, so these cards
                    // show as accepted and update progress before opening details. In Progress is
                    // the only group created expanded.
                    ChallengeItemViewModel[] liveChallengesVM = liveChallenges.Select(p => new ChallengeItemViewModel(p, p.Challenge)).ToArray();
                    LiveChallenges = new ChallengeGroupViewModel("In Progress", liveChallengesVM, true);

                    // Insert upcoming challenges
                    IEnumerable<Participation> upcomingChallenges = userChallengesResult.Payload.Where(c => c.Challenge.Status == TournamentStatus.Upcoming);
                    ChallengeItemViewModel[] upcomingChallengesVM = upcomingChallenges.Select(p => new ChallengeItemViewModel(p, p.Challenge)).ToArray();
                    UpcomingChallenges = new ChallengeGroupViewModel("Upcoming", upcomingChallengesVM, false);

                    // Insert completed challenges
                    IEnumerable<Participation> endedChallenges = userChallenges.Where(c => c.Challenge.Status == TournamentStatus.Ended);
                    ChallengeItemViewModel[] endedChallengesVM = endedChallenges.Select(p => new ChallengeItemViewModel(p, p.Challenge)).ToArray();
                    EndedChallenges = new ChallengeGroupViewModel("Ended", endedChallengesVM, false);
                }
            }
            catch (Exception e)
            {
                LoggingService.LogException(e, "Error loading friends for local user");
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Unlike the local path, this awaits the API and builds cards with no participation. An
        /// API failure returns early and leaves the groups untouched. Exceptions are logged and
        /// swallowed.
        /// </summary>
        protected override async Task LoadOtherUserData()
        {
            try
            {
                var result = await ApiService.GetChallenges(UserId);
                if (result.Failure) return;

                var challenges = result.Payload.ToArray();
                // Only the ids are kept. The Challenge objects for each group come from the status
                // queries below, not from this payload.
                var ids = challenges.Select(c => c.ChallengeId).ToArray();


                var liveResult = ChallengeDataService.GetLiveChallenges(ids);
                // Each group is replaced only when its own query succeeds. One failing query
                // leaves that group at its previous value while the other groups still update.
                if (liveResult.Success)
                {
                    var challengeItemViewModelArray = liveResult.Payload.ToArray();
                    LiveChallenges = ConvertToChallengeViewModel("In Progress", challengeItemViewModelArray, true);
                }

                var endedResult = ChallengeDataService.GetEndedChallenges(ids);
                if (endedResult.Success)
                {
                    var challengeItemViewModelArray = endedResult.Payload.ToArray();
                    EndedChallenges = ConvertToChallengeViewModel("Ended", challengeItemViewModelArray, false);
                }

                var upcomingResult = ChallengeDataService.GetUpcomingChallenges(ids);
                if (upcomingResult.Success)
                {
                    var challengeItemViewModelArray = upcomingResult.Payload.ToArray();
                    UpcomingChallenges = ConvertToChallengeViewModel("Upcoming", challengeItemViewModelArray, false);
                }
            }
            catch (Exception e)
            {
                LoggingService.LogException(e, "Loading other user challenges");
            }
        }

        /// <summary>
        /// Passing null as the participation makes every card unaccepted, and opening such a card
        /// skips the progress update. isExpanded is handed straight to the group.
        /// </summary>
        private ChallengeGroupViewModel ConvertToChallengeViewModel(string status, IEnumerable<Challenge> challenges, bool isExpanded)
        {
            ChallengeItemViewModel[] challengeCardItemViewModels = challenges.Select(c => new ChallengeItemViewModel(null, c)).ToArray();
            return new ChallengeGroupViewModel(status, challengeCardItemViewModels, isExpanded);
        }
    }
}
