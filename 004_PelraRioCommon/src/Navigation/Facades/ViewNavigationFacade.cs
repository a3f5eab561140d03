/*
 * Opens one of a few named screens from a view deep link, where the viewName query value picks the
 * screen. Values are compared lower-cased, so case does not matter. Known names load the feed, the
 * local profile or the logbook view model, and the instance is returned in an instance request.
 * Anything else, including a missing viewName, is logged with the URL and falls back to the base
 * class's request.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PelraRio.Common.ViewModels.Feed;
using PelraRio.Common.ViewModels.Logbook;
using PelraRio.Common.ViewModels.Profile;
using MvvmCross.ViewModels;
using MvvmCross.Navigation;
using PelraRio.Common.Navigation;

[assembly: MvxNavigation(typeof(PelraRio.Common.Navigation.Facades.ViewNavigationFacade), ZaldevanNavigationService.LinkPrefix + @"/view/?(?:\?viewName=(?<viewName>[^&#]+))?$")]

namespace PelraRio.Common.Navigation.Facades
{
    public class ViewNavigationFacade : BaseNavigationFacade
    {
        public ViewNavigationFacade(IMvxViewModelLoader viewModelLoader) : base(viewModelLoader)
        {
        }
        
        public override Task<MvvmCross.ViewModels.MvxViewModelRequest> BuildViewModelRequest(string url, IDictionary<string, string> currentParameters)
        {
            try
            {
                // The indexer throws when viewName is absent, and the catch below handles that the
                // same way as an unknown name.
                var requestedView = currentParameters["viewName"].ToLower();
                IMvxViewModel viewModelInstance = requestedView switch
                {
                    "explorechallenges" => ViewModelLoader.LoadViewModel(new MvxViewModelRequest(typeof(FeedViewModel))),
                    "myprofile" => ViewModelLoader.LoadViewModel(new MvxViewModelRequest(typeof(LocalUserProfileViewModel))),
                    "logbook" => ViewModelLoader.LoadViewModel(new MvxViewModelRequest(typeof(LogbookViewModel))),
                    _ => throw new DeepLinkViewNotFoundException(url)
                };

                return Task.FromResult<MvxViewModelRequest>(new MvxViewModelInstanceRequest(viewModelInstance));
            }
            catch (Exception e)
            {
                // The as cast passes null as the parameters whenever the dictionary is not a
                // Dictionary<string, string>.
                LoggingService.LogException(e, $"Failed to handle deep link: {url}", currentParameters as Dictionary<string, string>);
                return base.BuildViewModelRequest(url, currentParameters);
            }
        }
        
        private class DeepLinkViewNotFoundException : Exception
        {
            public DeepLinkViewNotFoundException(string url) : base($"No view found for url {url}")
            {
            }
        }
    }
}
