/*
 * Opens shared gear from a share link. The share id from the link is sent to the API, and the
 * returned model's GearType, not the gear name in the link, picks which details view model is
 * loaded. That view model receives a SharedGearDetailsBundle holding the share's statistics and
 * the gear, converted to its domain type by the matching data service. Rigs go through their own
 * method and data service. Blank ids, API failures and any exception during conversion or loading
 * fall back to the base class's request.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JalvoTro.Shared.Enums;
using JalvoTro.Web.Api.Models.UserGear.Shared;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.ViewModels.Gear.Details;
using PelraRio.Domain.UserGear;
using MvvmCross;
using MvvmCross.ViewModels;
using MvvmCross.Navigation;
using PelraRio.Common.Navigation;

// A gear share link, as CatchDataService/WaypointDataService build theirs ({ProfileBaseUrl}/shared/Catch/{permalink}),
// with the gear members of SharedPageTypeEnum as the page.
[assembly: MvxNavigation(typeof(PelraRio.Common.Navigation.Facades.SharedGearNavigationFacade), ZaldevanNavigationService.LinkPrefix + @"/shared/User(?:Bait|Fly|Line|Lure|Reel|Rig|Rod|Vessel)/(?<shareId>[^/?#]+)/?$")]

namespace PelraRio.Common.Navigation.Facades
{
    public class SharedGearNavigationFacade : BaseNavigationFacade
    {
        private readonly ApiService _apiService;
        
        public SharedGearNavigationFacade(IMvxViewModelLoader viewModelLoader, ApiService apiService) : base(viewModelLoader)
        {
            _apiService = apiService;
        }

        public override async Task<MvvmCross.ViewModels.MvxViewModelRequest> BuildViewModelRequest(string url, IDictionary<string, string> currentParameters)
        {
            try
            {
                // shareId comes from the named group in the link pattern; without it, the request
                // falls through to the base class at the end.
                var hasParameters = currentParameters.TryGetValue("shareId", out var shareGuid);

                if (hasParameters)
                {
                    if (string.IsNullOrWhiteSpace(shareGuid)) return await base.BuildViewModelRequest(url, currentParameters);
                    // The API is called only for a non-blank id, and a failed result is logged
                    // with that id before falling back.
                    var sharedGearRequest = await _apiService.GetSharedUserGear(shareGuid);
                    if (sharedGearRequest.Failure)
                    {
                        LoggingService.LogServiceResult(sharedGearRequest , $"Error getting shared user gear {shareGuid}");
                        return await base.BuildViewModelRequest(url, currentParameters);
                    }

                    var model = sharedGearRequest.Payload;

                    // An unrecognised GearType throws here, and the bare catch below turns that
                    // into the base request without logging it.
                    var viewModelInstance = model.GearType switch
                    {
                        GearType.Vessel => GetViewModelRequest<UserVessel, UserVesselDataService, VesselDetailsViewModel>(model, model.Statistics),
                        GearType.Lure => GetViewModelRequest<UserLure, UserLureDataService, LureDetailsViewModel>(model, model.Statistics),
                        GearType.Rig => GetRigViewModelRequest(model, model.Statistics),
                        GearType.Rod => GetViewModelRequest<UserRod, UserRodDataService, RodDetailsViewModel>(model, model.Statistics),
                        GearType.Reel => GetViewModelRequest<UserReel, UserReelDataService, ReelDetailsViewModel>(model, model.Statistics),
                        GearType.Line => GetViewModelRequest<UserLine, UserLineDataService, LineDetailsViewModel>(model, model.Statistics),
                        GearType.Bait => GetViewModelRequest<UserBait, UserBaitDataService, BaitDetailsViewModel>(model, model.Statistics),
                        GearType.Fly => GetViewModelRequest<UserFly, UserFlyDataService, FlyDetailsViewModel>(model, model.Statistics),
                        _ => throw new InvalidOperationException($"Not able to handle gear type {model.GearType} in {nameof(SharedGearNavigationFacade)}")
                    };


                    // The view model is already loaded, so the request just wraps the ready
                    // instance.
                    return new MvxViewModelInstanceRequest(viewModelInstance);
                }
                
                return await base.BuildViewModelRequest(url, currentParameters);
            } catch {
                // Every exception ends here without being logged, including a
                // SharedGearNavigationException from a failed conversion.
                return await base.BuildViewModelRequest(url,currentParameters);
            }
        }
        
        /// <summary>
        /// This generic path handles all gear except rigs. It converts the API model to TUserGear
        /// through TUserGearDataService, then loads TDetailsViewModel with that gear and the
        /// statistics in a SharedGearDetailsBundle.
        /// </summary>
        private IMvxViewModel GetViewModelRequest<TUserGear, TUserGearDataService, TDetailsViewModel>(SharedUserGearModel model, UserGearStatisticsModel statistics)
            where TUserGear : UserGear
            where TUserGearDataService : class, IUserGearDataService<TUserGear>
            where TDetailsViewModel : IUserGearDetailsViewModel => ViewModelLoader
            .LoadViewModel(new MvxViewModelInstanceRequest(typeof(TDetailsViewModel)), new SharedGearDetailsBundle<TUserGear>(GetUserGearDomainForApiModel<TUserGear, TUserGearDataService>(model), statistics));

        private TUserGear GetUserGearDomainForApiModel<TUserGear, TUserGearDataService>(SharedUserGearModel model)
            where TUserGear : UserGear
            where TUserGearDataService : class, IUserGearDataService<TUserGear>
        {
            // The data service is resolved from the MvvmCross container on every call rather than
            // injected, so it must be registered before a link is handled.
            var result = Mvx.IoCProvider.Resolve<TUserGearDataService>().GetItemForApiModel(model);

            if (result.Success) return result.Payload;
            
            // Null-conditional access keeps the message from throwing when the model or its gear
            // is null.
            throw new SharedGearNavigationException($"Failed to get shared user gear {model?.UserGear?.Id} from API: {result.FailureMessage}");
        }

        /// <summary>
        /// Rigs use UserRigDataService and read their id from UserRig rather than UserGear, so they
        /// have their own path.
        /// </summary>
        private IMvxViewModel GetRigViewModelRequest(SharedUserGearModel model, UserGearStatisticsModel statistics)
        {
            var result = Mvx.IoCProvider.Resolve<UserRigDataService>().GetItemForApiModel(model);
            
            if (result.Failure) throw new SharedGearNavigationException($"Failed to get shared rig {model?.UserRig?.Id} from API: {result.FailureMessage}");

            return ViewModelLoader.LoadViewModel(new MvxViewModelInstanceRequest(typeof(RigDetailsViewModel)), new SharedGearDetailsBundle<UserRig>(result.Payload, statistics));
        }
        
        /// <summary>
        /// A private exception type for conversion failures, caught by the catch in
        /// BuildViewModelRequest.
        /// </summary>
        private class SharedGearNavigationException : Exception
        {
            public SharedGearNavigationException(string message) : base(message) { }
        }
    }
}
