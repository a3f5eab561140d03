/*
 * Turns a brand deep link into a brand details screen. The registered pattern captures an optional
 * brandId query value, and the brand is fetched synchronously from the data service. A details
 * view model is then loaded with that brand in its bundle. A missing id or a failed lookup returns
 * the base logbook request instead.
 */
using PelraRio.Common.Services.Data.Gear;
using System;
using System.Threading.Tasks;
using MvvmCross.Navigation;
using PelraRio.Common.Navigation;
using MvvmCross.ViewModels;
using System.Collections.Generic;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.ViewModels.Gear.Browse;

[assembly: MvxNavigation(typeof(PelraRio.Common.Navigation.Facades.BrandNavigationFacade), ZaldevanNavigationService.LinkPrefix + @"/brand/?(?:\?brandId=(?<brandId>[^&#]+))?$")]

namespace PelraRio.Common.Navigation.Facades
{
    public class BrandNavigationFacade : BaseNavigationFacade
    {
        private readonly BrandDataService _dataService;

        public BrandNavigationFacade(IMvxViewModelLoader viewModelLoader, BrandDataService dataService) 
            : base(viewModelLoader)
        {
            _dataService = dataService;
        }

        public override Task<MvxViewModelRequest> BuildViewModelRequest(string url, IDictionary<string, string> currentParameters)
        {
            // The pattern makes the query optional, so a bare "/brand" link arrives here without
            // the key.
            var gotBrand = currentParameters.TryGetValue("brandId", out var brandIdStr);

            if (!gotBrand)
                return base.BuildViewModelRequest(url, currentParameters);

            var brandId = Convert.ToInt32(brandIdStr);

            var serviceResult = _dataService.Get(brandId);

            // A Failure result gives no brand to show, so the base request is returned in its
            // place.
            if (serviceResult.Failure)
                return base.BuildViewModelRequest(url, currentParameters);

            var brand = serviceResult.Payload;

            var viewModel =
                ViewModelLoader
                    .LoadViewModel(
                        new MvxViewModelInstanceRequest(typeof(BrandDetailsViewModel)),
                        new BrandDetailsBundle(brand),
                        null);

            // Wrapping the loaded instance in an instance request lets the navigation service use
            // it as it is rather than loading another.
            return Task.FromResult(new MvxViewModelInstanceRequest(viewModel) as MvxViewModelRequest);
        }
    }
}
