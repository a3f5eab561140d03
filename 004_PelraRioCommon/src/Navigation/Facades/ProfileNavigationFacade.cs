/*
 * Handles the profile deep link. With a userId query value it opens OtherUserProfileViewModel for
 * that user, and otherwise LocalUserProfileViewModel. Either way the loaded instance is returned
 * in an instance request, and any exception is logged and replaced by the base class's request.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PelraRio.Common.ViewModels.Profile;
using MvvmCross.ViewModels;
using MvvmCross.Navigation;
using PelraRio.Common.Navigation;

[assembly: MvxNavigation(typeof(PelraRio.Common.Navigation.Facades.ProfileNavigationFacade), ZaldevanNavigationService.LinkPrefix + @"/profile/?(?:\?userId=(?<userId>[^&#]+))?$")]

namespace PelraRio.Common.Navigation.Facades
{
    public class ProfileNavigationFacade : BaseNavigationFacade
    {
        public ProfileNavigationFacade(IMvxViewModelLoader viewModelLoader) : base(viewModelLoader)
        {
        }

        public override Task<MvvmCross.ViewModels.MvxViewModelRequest> BuildViewModelRequest(string url, IDictionary<string, string> currentParameters)
        {
            try
            {
                // The pattern's named group userId arrives in currentParameters. Only the presence
                // of the key decides the branch, so an entry with an empty value still picks the
                // other-user branch.
                var hasParameters = currentParameters.TryGetValue("userId", out var userId);

                if (hasParameters)
                {
                    var result = new MvxViewModelInstanceRequest(typeof(OtherUserProfileViewModel));
                    // The user id is passed as the view model's parameter, ahead of the two null
                    // arguments that the parameterless load also uses.
                    result.ViewModelInstance = ViewModelLoader.LoadViewModel(result, userId, null, null);

                    return Task.FromResult<MvxViewModelRequest>(result);
                }
                else
                {
                    var result = new MvxViewModelInstanceRequest(typeof(LocalUserProfileViewModel));
                    result.ViewModelInstance = ViewModelLoader.LoadViewModel(result, null, null);

                    return Task.FromResult<MvxViewModelRequest>(result);
                }
            }
            catch (Exception e)
            {
                LoggingService.LogException(new NavigationFacadeException($"Failed to deep link to Profile", e), null, null);
                return base.BuildViewModelRequest(url, currentParameters);
            }
        }
    }
}
