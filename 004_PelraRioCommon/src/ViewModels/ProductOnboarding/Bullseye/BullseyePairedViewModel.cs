/*
 * Confirmation page shown after pairing, with a fixed image name and a Continue button. Through
 * the base command, the button moves to the next queued page, or closes onboarding when none
 * remain.
 */
using System.Drawing;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Bullseye
{
    public class BullseyePairedViewModel : BaseCommandViewModel
    {
        public override string ProductImageName => "bullseye_connected_check";
        public override string CommandText => "Ding!";
        public override string DetailsText => $"Your Bullseye is now paired.\nNow learn how to gain insight on the water.";
        public override bool ShowCallToActionButton => true;
        public override string CallToActionButtonText => "Continue";
        public override Color CallToActionButtonTextColor => Color.Black;
    }
}
