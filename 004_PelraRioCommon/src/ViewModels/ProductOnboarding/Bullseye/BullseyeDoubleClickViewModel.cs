/*
 * Onboarding page that waits for a double click on the paired device instead of showing a button.
 * The handler is attached while the view is visible and detached when the view disappears. The
 * first double click detaches it at once and moves to the next queued page, so a quick series of
 * double clicks advances only one step. The product image is read from the bundle, which must be a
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
    public class BullseyeDoubleClickViewModel : BaseCommandViewModel
    {
        private readonly IDevicesPlugin _devicesPlugin;
        
        public BullseyeDoubleClickViewModel(IDevicesPlugin devicesPlugin)
        {
            _devicesPlugin = devicesPlugin ?? throw new ArgumentNullException(nameof(IDevicesPlugin));
        }

        public override string ProductImageName => (BrandOnboardingData as BullseyeOnboardingBundle).BullseyeImage;
        public override string CommandText => "Click 2x";
        public override string DetailsText => $"To drop a waypoint.";
        public override bool ShowCallToActionButton => false;        

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            _devicesPlugin.BullseyeDoubleClick += BullseyeDoubleClicked;
        }

        public override void ViewDisappeared()
        {
            _devicesPlugin.BullseyeDoubleClick -= BullseyeDoubleClicked;
            base.ViewDisappeared();
        }

        private void BullseyeDoubleClicked(object sender, IDevice e)
        {
            _devicesPlugin.BullseyeDoubleClick -= BullseyeDoubleClicked;
            // Navigation starts from the device event, so the returned task is left to run on its
            // own.
            NavigateToNextPage();
        }
    }
}
