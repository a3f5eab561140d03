/*
 * Closing onboarding page that reuses the introduction layout with its own header and a "Start
 * Fishing" button. The button advances to the next queued page, or closes onboarding when none
 * remain.
 */
using System.Drawing;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Base
{
    public class BaseStartFishingViewModel : BaseIntroductionViewModel
    {
        public override string HeaderText => $"One Last Thing!";        
        public override string CallToActionButtonText => "Start Fishing";
        public override Color CallToActionButtonTextColor => Color.Black;
    }
}
