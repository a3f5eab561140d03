/*
 * Shows another user's participation in a challenge as read-only, with buttons hidden and progress
 * updates doing nothing. MvvmCross navigation calls Prepare with a parameter holding that user's
 * id and participation, and Prepare hands the participation's challenge on to the base Init.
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
    public class FriendChallengeDetailsViewModel : ChallengeDetailsViewModel, IMvxViewModel<FriendChallengeDetailsParam>
    {
        private string _userId;
        public override string UserId => _userId;

        public FriendChallengeDetailsViewModel(ChallengeDataService challengeService, ApiService apiService, IAppConfig appConfig)
            : base(challengeService, apiService, appConfig)
        {
            
        }


        public override bool ShowButtons => false;
        public void Prepare(FriendChallengeDetailsParam parameter)
        {
            // Stored before Init runs, so UserId already returns the friend's id during the base
            // initialisation.
            _userId = parameter.UserId;
            // The share flag is always false here.
            Init(parameter.Participation.Challenge, parameter.Participation, false);
        }

        protected override Task UpdateProgress()
        {
            // Can't do a thing
            return Task.CompletedTask;
        }

        protected override Task ViewCatches()
        {
            throw new Exception("Get friend catches here");
        }
    }
}
