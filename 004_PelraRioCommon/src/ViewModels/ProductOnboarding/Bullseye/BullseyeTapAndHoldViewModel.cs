/*
 * Onboarding page that waits for the user to press and hold the paired device instead of showing a
 * button. The hold handler is attached while the view is visible and detached when the view
 * disappears. The first hold detaches it at once and opens the next queued page, so repeated holds
 * advance only one step. The product image comes from the bundle, which must be a
 * BullseyeOnboardingBundle, or the cast yields null and reading the image throws.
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
    public class BullseyeTapAndHoldViewModel : BaseCommandViewModel
    {
        private readonly IDevicesPlugin _devicesPlugin;
        
        public BullseyeTapAndHoldViewModel(IDevicesPlugin devicesPlugin)
        {
            _devicesPlugin = devicesPlugin ?? throw new ArgumentNullException(nameof(IDevicesPlugin));
        }

        public override string ProductImageName => (BrandOnboardingData as BullseyeOnboardingBundle).BullseyeImage;
        public override string CommandText => "Click and Hold";
        public override string DetailsText => $"To drop a gear change waypoint.";
        public override bool ShowCallToActionButton => false;        

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            _devicesPlugin.BullseyeHold += BullseyeHeld;
        }

        public override void ViewDisappeared()
        {
            _devicesPlugin.BullseyeHold -= BullseyeHeld;
            base.ViewDisappeared();
        }

        private void BullseyeHeld(object sender, IDevice e)
        {
            _devicesPlugin.BullseyeHold -= BullseyeHeld;
            NavigateToNextPage();
        }
    }
}
