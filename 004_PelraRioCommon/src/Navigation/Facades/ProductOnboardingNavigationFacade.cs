/*
 * Turns a product onboarding deep link into a view model request. The link's last path segment
 * names the product, which is matched case-insensitively against five themed-experience data
 * types. For a match, the adapter builds both the instance request and the bundle for that type.
 * Unknown or missing products fall back to the base class's request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PelraRio.Common.Adapters;
using PelraRio.Common.Extensions;
using PelraRio.Common.Models.Domain.ThemedExperiences;
using MvvmCross.Navigation;
using PelraRio.Common.Navigation;

// The product is the link's last segment.
[assembly: MvxNavigation(typeof(PelraRio.Common.Navigation.Facades.ProductOnboardingNavigationFacade), ZaldevanNavigationService.LinkPrefix + @"/productonboarding(?:/[^/?#]*)?$")]

namespace PelraRio.Common.Navigation.Facades
{
    public class ProductOnboardingNavigationFacade : BaseNavigationFacade
    {
        private readonly BrandedOnboardingNavigationAdapter _navigationAdapter;

        public ProductOnboardingNavigationFacade(MvvmCross.ViewModels.IMvxViewModelLoader viewModelLoader, BrandedOnboardingNavigationAdapter navigationAdapter) : base(viewModelLoader)
        {
            _navigationAdapter = navigationAdapter;
        }

        public override Task<MvvmCross.ViewModels.MvxViewModelRequest> BuildViewModelRequest(string url, IDictionary<string, string> currentParameters)
        {
            var urlPieces = url.Split('/');
            // For a link ending in /productonboarding the last piece is productonboarding itself,
            // and for a trailing slash it is empty. Neither matches an arm, so both fall back.
            var productName = urlPieces.Last();
            
            // The cast on the first arm gives the switch its delegate type, which takes a source
            // and a Type and returns the request and bundle; the other method groups convert to
            // it.
            var requestMethod = productName.ToLower() switch
            {
                "vibe" => (Func<ThemedExperienceNavigationSource, Type, (MvvmCross.ViewModels.MvxViewModelInstanceRequest ViewModelInstanceRequest, Models.Navigation.Bundles.ProductOnboardingBundle Bundle)>)_navigationAdapter.CreateInstanceRequest<VibeThemedExperienceData>,
                "alrevia" =>  _navigationAdapter.CreateInstanceRequest<AlreviaThemedExperienceData>,
                "thirteen" =>  _navigationAdapter.CreateInstanceRequest<ThirteenThemedExperienceData>,
                "lightning" => _navigationAdapter.CreateInstanceRequest<LightningThemedExperienceData>,
                "fenrenia" => _navigationAdapter.CreateInstanceRequest<FenreNiaThemedExperienceData>,
                _ => null
            };

            if (requestMethod == null) return base.BuildViewModelRequest(url, currentParameters);
            
            // Tells the adapter that the request came from a deep link, and passes this facade's
            // own type.
            var (instanceRequest, bundle) = requestMethod(ThemedExperienceNavigationSource.DeepLink, GetType());
            instanceRequest.ViewModelInstance = ViewModelLoader.LoadViewModel(instanceRequest, bundle);
            return Task.FromResult<MvvmCross.ViewModels.MvxViewModelRequest>(instanceRequest);
        }
    }
}
