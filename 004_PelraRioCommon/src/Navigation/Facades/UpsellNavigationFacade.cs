/*
 * Handles the upsell deep link (the link prefix plus /upsell, with an optional trailing slash) by
 * loading an UpsellWebViewViewModel instance and returning it in an instance request. No part of
 * the URL or its parameters is read.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PelraRio.Common.ViewModels.Purchasing;
using MvvmCross.ViewModels;
using MvvmCross.Navigation;
using PelraRio.Common.Navigation;

[assembly: MvxNavigation(typeof(PelraRio.Common.Navigation.Facades.UpsellNavigationFacade), ZaldevanNavigationService.LinkPrefix + @"/upsell/?$")]

namespace PelraRio.Common.Navigation.Facades
{
    public class UpsellNavigationFacade : BaseNavigationFacade
    {
        public UpsellNavigationFacade(IMvxViewModelLoader viewModelLoader) : base(viewModelLoader)
        {
        }

        public override Task<MvvmCross.ViewModels.MvxViewModelRequest> BuildViewModelRequest(string url, IDictionary<string, string> currentParameters)
        {
            try
            {
                var result = new MvxViewModelInstanceRequest(typeof(UpsellWebViewViewModel));
                // Loading happens inside the try, so a failure to create the view model is caught,
                // logged as a NavigationFacadeException and replaced by the base class's request.
                result.ViewModelInstance = ViewModelLoader.LoadViewModel(result, null, null);
                
                return Task.FromResult<MvxViewModelRequest>(result);
            }
            catch (Exception e)
            {
                LoggingService.LogException(new NavigationFacadeException($"Failed to deep link to Upsell", e), null, null);
                return base.BuildViewModelRequest(url, currentParameters);
            }
        }
    }
}
