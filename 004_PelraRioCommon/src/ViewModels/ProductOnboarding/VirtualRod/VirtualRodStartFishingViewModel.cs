/*
 * Final virtual rod onboarding page: reuses the start-fishing base, adding white button text and
 * copy about the device sleeping and waking.
 */
using System.Drawing;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;

namespace PelraRio.Common.ViewModels.ProductOnboarding.VirtualRod
{
    public class VirtualRodStartFishingViewModel : BaseStartFishingViewModel
    {
        public override Color CallToActionButtonTextColor => Color.White;

        public override string ContentText => "Your virtual rod automatically goes to sleep once you end your trip and will wake the next time you press the button.\n\nTight Lines!";
    }
}
