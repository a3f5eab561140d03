/*
 * Lists the challenges a friend takes part in, using item view models handed over at navigation
 * instead of loading them. GetParticipatingChallenges feeds the base list from those items, and
 * ChallengeSelected maps a tapped challenge back to its item to open the friend's details with
 * that user's id.
 */
using JalvoTro.Web.Api.Models.Tournaments;
using PelraRio.Common.ServiceDefinition.Data;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Services.Data;
using PelraRio.Domain.Tournaments;
using MvvmCross.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PelraRio.Common.Extensions;
using System;

namespace PelraRio.Common.ViewModels.Challenges
{
    public class FriendChallengesParams
    {
        public List<FriendChallengeItemViewModel> ChallengeViewModels { get; }

        public FriendChallengesParams(List<FriendChallengeItemViewModel> viewModels)
        {
            ChallengeViewModels = viewModels;
        }
    }

    public class FriendChallengesViewModel : ChallengesViewModel, IMvxViewModel<FriendChallengesParams>
    {
        List<FriendChallengeItemViewModel> _friendChallengeViewModels;

        public override string Title => "Challenges";

        public FriendChallengesViewModel(ChallengeDataService challengeDataService) : base(challengeDataService)
        {
        }

        public void Prepare(FriendChallengesParams parameter)
        {
            _friendChallengeViewModels = parameter.ChallengeViewModels;
        }

        protected override async Task ChallengeSelected(ChallengeListItemViewModel vm)
        {
            // Matches on challenge id; the first item wins if several share it, and a challenge
            // with no matching item opens nothing.
            var listItem = _friendChallengeViewModels.FirstOrDefault(fcvm => fcvm.Participation.ChallengeId == vm.Challenge.Id);

            if (listItem == null) return;

            var param = new FriendChallengeDetailsParam(listItem.UserId, listItem.Participation);
            await ShowViewModelAsync<FriendChallengeDetailsViewModel, FriendChallengeDetailsParam>(param);
        }

        protected override IEnumerable<Participation> GetParticipatingChallenges()
        {
            // Depends on Prepare having stored the items; the base class gets a lazy projection of
            // their participations.
            return _friendChallengeViewModels.Select(vm => vm.Participation);
        }
    }
}
