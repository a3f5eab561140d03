/*
 * Handles the map-layer deep link (the link prefix plus /maplayer, with an optional trailing
 * slash) by loading a FishMapViewModel with a FishMapBundle built from true and returning it in an
 * instance request.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.ViewModels.FishMode;
using MvvmCross.ViewModels;
using MvvmCross.Navigation;
using PelraRio.Common.Navigation;

[assembly: MvxNavigation(typeof(PelraRio.Common.Navigation.Facades.MapLayerNavigationFacade), ZaldevanNavigationService.LinkPrefix + @"/maplayer/?$")]

namespace PelraRio.Common.Navigation.Facades
{
    public class MapLayerNavigationFacade : BaseNavigationFacade
    {
        public MapLayerNavigationFacade(IMvxViewModelLoader viewModelLoader) : base(viewModelLoader)
        {
        }

        public override Task<MvvmCross.ViewModels.MvxViewModelRequest> BuildViewModelRequest(string url, IDictionary<string, string> currentParameters)
        {
            // Unlike the other facades there is no try/catch here, so an exception while loading
            // the view model goes straight to the caller.
            var instanceRequest = new MvxViewModelInstanceRequest(typeof(FishMapViewModel));
            instanceRequest.ViewModelInstance = ViewModelLoader.LoadViewModel(instanceRequest, new FishMapBundle(true));
            return Task.FromResult<MvxViewModelRequest>(instanceRequest);
        }

    }
}
