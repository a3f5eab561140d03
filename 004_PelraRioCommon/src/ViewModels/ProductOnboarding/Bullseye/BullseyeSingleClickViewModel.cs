/*
 * Onboarding page that waits for a single click on the paired device instead of showing a button.
 * The handler is attached while the view is visible and detached when the view disappears. The
 * first click detaches it at once and opens the next queued page, so extra clicks advance only one
 * step. The product image comes from the bundle, which must be a BullseyeOnboardingBundle, or the
 * cast yields null and reading the image throws.
 */
using System;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using PelraRio.Common.Providers;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Bullseye
{
    public class BullseyeSingleClickViewModel : BaseCommandViewModel
    {
        private readonly IDevicesPlugin _devicesPlugin;
        
        public BullseyeSingleClickViewModel(IDevicesPlugin devicesPlugin)
        {
            _devicesPlugin = devicesPlugin ?? throw new ArgumentNullException(nameof(IDevicesPlugin));
        }

        public override string ProductImageName => (BrandOnboardingData as BullseyeOnboardingBundle).BullseyeImage;
        public override string CommandText => "Click 1x";
        public override string DetailsText => $"To record a catch.";
        public override bool ShowCallToActionButton => false;        

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            _devicesPlugin.BullseyeClick += BullseyeClicked;
        }

        public override void ViewDisappeared()
        {
            _devicesPlugin.BullseyeClick -= BullseyeClicked;
            base.ViewDisappeared();
        }

        private void BullseyeClicked(object sender, IDevice e)
        {
            _devicesPlugin.BullseyeClick -= BullseyeClicked;
            NavigateToNextPage();
        }
    }
}
