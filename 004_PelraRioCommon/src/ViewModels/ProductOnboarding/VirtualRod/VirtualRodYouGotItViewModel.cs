/*
 * Confirmation page for virtual rod onboarding; only the button text color differs from its base.
 */
using System.Drawing;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;

namespace PelraRio.Common.ViewModels.ProductOnboarding.VirtualRod
{
    public class VirtualRodYouGotItViewModel : BaseYouGotItViewModel
    {
        public override Color CallToActionButtonTextColor => Color.White;
    }
}
