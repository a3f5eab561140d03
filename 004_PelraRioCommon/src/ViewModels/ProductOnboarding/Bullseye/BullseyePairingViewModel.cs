/*
 * Pairing instruction page that tells the user to tap the device once. It does not listen to the
 * device itself. Its Continue button advances to the next queued page through the base command.
 */
using System.Drawing;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Bullseye
{
    public class BullseyePairingViewModel : BaseCommandViewModel
    {
        public BullseyePairingViewModel(IDevicesService devicesService)
        {
        }

        public override string ProductImageName => "Bullseye";
        public override string CommandText => "Tap 1x";
        public override string DetailsText => $"To turn on and pair your ZALDEVAN Bullseye";
        public override bool ShowCallToActionButton => true;
        public override string CallToActionButtonText => "Continue";
        public override Color CallToActionButtonTextColor => Color.Black;
    }
}
