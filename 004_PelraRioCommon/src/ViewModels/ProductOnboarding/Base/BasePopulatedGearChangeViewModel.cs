/*
 * Fixed header and details for another gear-change onboarding page. The inherited Continue button
 * advances to the next queued page.
 */
using System.Drawing;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Base
{
    public class BasePopulatedGearChangeViewModel : BaseContentViewModel
    {
        public override string HeaderText => $"Boom!";
        public override string DetailsText => $"Quickly record anytime you switch rods or tackle.";        
        public override Color CallToActionButtonTextColor => Color.Black;
    }
}
