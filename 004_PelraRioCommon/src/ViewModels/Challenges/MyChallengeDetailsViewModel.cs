/*
 * Shows the signed-in user's own challenge with its buttons. Prepare looks up the user's
 * participation through the challenge service and passes it to the base Init with the bundle's
 * share flag, or passes null when the lookup fails. Progress updates go through the service,
 * viewing catches opens a progress view model for the participation, and closing returns whether
 * the user is participating.
 */
using System;
using System.Threading.Tasks;
using PelraRio.Common.AppStart.Config;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Services.Data;
using MvvmCross.ViewModels;
using Wellaro.LogicCommand;

namespace PelraRio.Common.ViewModels.Challenges
{
    public class MyChallengeDetailsViewModel : ChallengeDetailsViewModel, IMvxViewModel<MyChallengeDetailsBundle, MyChallengeDetailsResult>
    {
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }
        
        public override bool ShowButtons => true;
        
        public override string UserId => LoginManager.UserId;

        public MyChallengeDetailsViewModel(ChallengeDataService challengeService, ApiService apiService, IAppConfig appConfig)
            : base(challengeService, apiService, appConfig)
        {

        }

        public void Prepare(MyChallengeDetailsBundle parameter)
        {
            var details = ChallengeService.GetUserChallengeDetails(parameter.Challenge.Id);
            // A failed lookup leaves participation null, so UpdateProgress later skips the service
            // call.
            var participation = details.Success ? details.Payload : null;
            Init(parameter.Challenge, participation, parameter.FromShare);
        }


        protected override async Task UpdateProgress()
        {
            if (Participation != null)
            {
                var result = await ChallengeService.UpdateProgress(Participation);
                if (result.Failure)
                {
                    LoggingService.LogServiceResult(result, $"Failed to update progress for challenge {Challenge.Id}");
                }
                // Runs after a failed update too, once the failure is logged.
                RefreshViewFromChallenge();
            }
        }

        protected override Task ViewCatches()
        {
            var param = new MyChallengeProgressParams(Participation);
            return ShowViewModelAsync<MyChallengeProgressViewModel, MyChallengeProgressParams>(param);
        }

        protected override Task CloseAsync()
        {
            // The caller awaiting this navigation receives IsParticipating as its result.
            return NavigationService.Close(this, new MyChallengeDetailsResult(IsParticipating));
        }
    }
}
