/*
 * Lists the challenges the angler has joined and opens the details for one after refreshing its
 * progress.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using PelraRio.Common.Services.Data;
using PelraRio.Domain.Tournaments;

namespace PelraRio.Common.ViewModels.Challenges
{
    public class MyChallengesViewModel : ChallengesViewModel
    {
        public override string Title
        {
            get => "My Challenges";
        }

        public MyChallengesViewModel(ChallengeDataService challengeDataService) : base(challengeDataService)
        {
        }


        protected override async Task ChallengeSelected(ChallengeListItemViewModel vm)
        {
            // Progress is recomputed before the details page opens, and the bundle marks the page
            // as not reached through a share.
            await _challengeDataService.UpdateProgress(vm.Participation);

            var challengeDetailsParams = new MyChallengeDetailsBundle()
            {
                Challenge = vm.Challenge,
                FromShare = false
            };

            await ShowViewModelAsync<MyChallengeDetailsViewModel, MyChallengeDetailsBundle>(challengeDetailsParams);
        }

        protected override IEnumerable<Participation> GetParticipatingChallenges()
        {
            var requestResult = _challengeDataService.GetParticipatingChallenges(ViewDestroyedCancellationTokenSource.Token);

                // If the view was destroyed during the request, this throws
                // OperationCanceledException instead of returning data; a failed request yields an
                // empty list.
                ViewDestroyedCancellationTokenSource.Token.ThrowIfCancellationRequested();

            return requestResult.Success
                ? requestResult.Payload
                : Enumerable.Empty<Participation>();
        }

    }
}
