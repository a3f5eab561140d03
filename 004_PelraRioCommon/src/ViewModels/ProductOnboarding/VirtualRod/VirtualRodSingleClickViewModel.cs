/*
 * Shows the onboarding step that asks the user to click the device button once, and advances when
 * the devices plugin reports that click. It listens to BullseyeClick only while the view is
 * visible and also stops listening inside the handler, so one click leads to one navigation.
 */
using System;
using System.Drawing;
using PelraRio.Common.Providers;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;

namespace PelraRio.Common.ViewModels.ProductOnboarding.VirtualRod
{
    public class VirtualRodSingleClickViewModel : BaseCommandViewModel
    {
        private readonly IDevicesPlugin _devicesPlugin;

        public override string ProductImageName => "virtual_rod_button";

        public override string CommandText => "Click 1x";

        public override string DetailsText => "To record a catch.";

        public override bool ShowCallToActionButton => false;

        public override Color CallToActionButtonTextColor => Color.White;

        public override bool ShowBackgroundImage => false;

        public VirtualRodSingleClickViewModel(IDevicesPlugin devicesPlugin)
        {
            // A null plugin fails here at construction instead of later in ViewAppeared.
            _devicesPlugin = devicesPlugin ?? throw new ArgumentNullException(nameof(IDevicesPlugin));
        }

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
            // Unsubscribing before navigating keeps a second click during the page change from
            // navigating again.
            _devicesPlugin.BullseyeClick -= BullseyeClicked;

            // Automatically move to the next page
            NavigateToNextPage();
        }
    }
}
