/*
 * Opens a shared challenge link on the challenge details screen. The route captures the path
 * segment after "/challenge/", which must parse as an integer. The challenge is loaded through the
 * data service, the share opening is logged, and a details view model is loaded with a bundle
 * marking it as reached from a share. Any failure after parsing is logged inside the facade
 * exception, and every unresolved case ends with the base logbook request.
 */
using PelraRio.Common.Services.Data;
using MvvmCross.Navigation;
using PelraRio.Common.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ViewModels.Challenges;
using PelraRio.Domain.Tournaments;

// The link ChallengeDetailsViewModel shares: http://{ShareAppDomain}/challenge/{id}.
[assembly: MvxNavigation(typeof(PelraRio.Common.Navigation.Facades.ChallengeNavigationFacade), ZaldevanNavigationService.LinkPrefix + @"/challenge/(?<challengeId>[^/?#]+)/?$")]

namespace PelraRio.Common.Navigation.Facades
{
    public class ChallengeNavigationFacade : BaseNavigationFacade
    {
        private readonly ChallengeDataService _challengeService;

        public ChallengeNavigationFacade(ChallengeDataService challengeService, IMvxViewModelLoader viewModelLoader)
            : base(viewModelLoader)
        {
            _challengeService = challengeService;
        }

        public override Task<MvxViewModelRequest> BuildViewModelRequest(string url, IDictionary<string, string> currentParameters)
        {
            // A missing key or non-numeric text, such as "abc", falls back at once without
            // logging, because only the try block below records errors.
            if (!currentParameters.TryGetValue("challengeId", out var challengeIdStr) ||
                !int.TryParse(challengeIdStr, out var challengeId))
            {
                return base.BuildViewModelRequest(url, currentParameters);
            }

            try
            {
                var serviceResult = _challengeService.GetChallengeDetails(challengeId);

                // A null or failed result becomes an exception so that it takes the same logging
                // and fallback path as errors thrown by the service.
                if (serviceResult == null || serviceResult.Failure)
                {
                    throw new EntityNotFoundException("Challenge", challengeId);
                }

                var challenge = serviceResult.Payload;

                LoggingService.LogChallengeShareOpened(challenge.Id);

                var myChallengeDetailsBundle = new MyChallengeDetailsBundle()
                {
                    Challenge = challenge,
                    FromShare = true
                };

                var viewModel =
                    ViewModelLoader
                        .LoadViewModel(
                            new MvxViewModelRequest(typeof(MyChallengeDetailsViewModel)),
                            myChallengeDetailsBundle,
                            null);

                // Returning an instance request hands the loaded view model, with its bundle
                // already applied, straight to the navigation service.
                return Task.FromResult(new MvxViewModelInstanceRequest(viewModel) as MvxViewModelRequest);
            }
            catch (Exception ex)
            {
                // The exception is logged, not rethrown, so control reaches the fallback request
                // below.
                LoggingService.LogException(new NavigationFacadeException(
                                                $"Failed to deep-link to challenge {challengeId}", ex));
            }

            return base.BuildViewModelRequest(url, currentParameters);
        }
    }
}
