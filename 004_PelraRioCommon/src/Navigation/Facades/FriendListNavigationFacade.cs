/*
 * Handles the friend-list deep link (the link prefix plus /friendlist, with an optional trailing
 * slash) by loading a NotificationsViewModel instance and returning it in an instance request.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PelraRio.Common.ViewModels.Profile;
using MvvmCross.ViewModels;
using MvvmCross.Navigation;
using PelraRio.Common.Navigation;

[assembly: MvxNavigation(typeof(PelraRio.Common.Navigation.Facades.FriendListNavigationFacade), ZaldevanNavigationService.LinkPrefix + @"/friendlist/?$")]

namespace PelraRio.Common.Navigation.Facades
{
    public class FriendListNavigationFacade : BaseNavigationFacade
    {
        public FriendListNavigationFacade(IMvxViewModelLoader viewModelLoader) : base(viewModelLoader)
        {
        }

        public override Task<MvvmCross.ViewModels.MvxViewModelRequest> BuildViewModelRequest(string url, IDictionary<string, string> currentParameters)
        {
            try
            {
                // The friend-list link opens NotificationsViewModel, so changing this type changes
                // where every such link lands.
                var result = new MvxViewModelInstanceRequest(typeof(NotificationsViewModel));
                result.ViewModelInstance = ViewModelLoader.LoadViewModel(result, null, null);
                
                return Task.FromResult<MvxViewModelRequest>(result);
            }
            catch (Exception e)
            {
                // On any exception the failure is logged, wrapped in a NavigationFacadeException,
                // and the base class's request is used in its place.
                LoggingService.LogException(new NavigationFacadeException($"Failed to deep link to Friends", e), null, null);
                return base.BuildViewModelRequest(url, currentParameters);
            }
        }
    }
}
