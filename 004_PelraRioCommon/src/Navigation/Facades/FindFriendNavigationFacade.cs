/*
 * Handles the find-friend deep link, which the assembly attribute registers for the link prefix
 * plus /findfriend with an optional trailing slash. It loads a FindFriendViewModel instance and
 * returns it in an instance request. If loading throws, the error is logged and the base class's
 * request is returned instead.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PelraRio.Common.ViewModels.Friends;
using MvvmCross.ViewModels;
using MvvmCross.Navigation;
using PelraRio.Common.Navigation;

[assembly: MvxNavigation(typeof(PelraRio.Common.Navigation.Facades.FindFriendNavigationFacade), ZaldevanNavigationService.LinkPrefix + @"/findfriend/?$")]

namespace PelraRio.Common.Navigation.Facades
{
    public class FindFriendNavigationFacade : BaseNavigationFacade
    {
        public FindFriendNavigationFacade(IMvxViewModelLoader viewModelLoader) : base(viewModelLoader)
        {
        }

        public override Task<MvvmCross.ViewModels.MvxViewModelRequest> BuildViewModelRequest(string url, IDictionary<string, string> currentParameters)
        {
            try
            {
                var result = new MvxViewModelInstanceRequest(typeof(FindFriendViewModel));
                // Loading happens inside the try, so a failure to create the view model reaches
                // the catch below.
                result.ViewModelInstance = ViewModelLoader.LoadViewModel(result, null, null);

                return Task.FromResult<MvxViewModelRequest>(result);
            }
            catch (Exception e)
            {
                LoggingService.LogException(new NavigationFacadeException("Failed to deep link to Find Friend", e), null, null);
                return base.BuildViewModelRequest(url, currentParameters);
            }
        }
    }
}
