/*
 * Final page for this device. It keeps the base header and replaces the body with a reminder to
 * click the device to reconnect. Its button closes onboarding if no pages remain queued.
 */
using System.Drawing;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Bullseye
{
    public class BullseyeStartFishingViewModel : BaseStartFishingViewModel
    {
        public override string ContentText => $"Each time you use the app, just click your Bullseye to reconnect.\n\nTight Lines!";
        public override string CallToActionButtonText => "Start Fishing";
        public override Color CallToActionButtonTextColor => Color.Black;
    }
}
