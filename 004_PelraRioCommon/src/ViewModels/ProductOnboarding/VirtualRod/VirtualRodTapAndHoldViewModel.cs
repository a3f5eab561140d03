/*
 * Asks the user to press and hold the device button, and advances when the devices plugin raises
 * BullseyeHold. The handler is attached on appear and removed on disappear and on the first hold,
 * so one hold navigates once.
 */
using System;
using PelraRio.Common.Providers;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;

namespace PelraRio.Common.ViewModels.ProductOnboarding.VirtualRod
{
    public class VirtualRodTapAndHoldViewModel : BaseCommandViewModel
    {
        private readonly IDevicesPlugin _devicesPlugin;

        public override string ProductImageName => "virtual_rod_button";

        public override string CommandText => "Press and Hold";

        public override string DetailsText => "To drop a gear change waypoint.";

        public override bool ShowCallToActionButton => false;

        public override bool ShowBackgroundImage => false;

        public VirtualRodTapAndHoldViewModel(IDevicesPlugin devicesPlugin)
        {
            // A null plugin throws here instead of on first appearance.
            _devicesPlugin = devicesPlugin ?? throw new ArgumentNullException(nameof(IDevicesPlugin));
        }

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
            // Detaching first stops a repeated hold from starting a second navigation.
            _devicesPlugin.BullseyeHold -= BullseyeHeld;

            // Automatically move to the next page
            NavigateToNextPage();
        }
    }
}
