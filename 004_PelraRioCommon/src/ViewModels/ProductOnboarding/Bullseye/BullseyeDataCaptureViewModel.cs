/*
 * Overrides only the header, the details text (split into two lines by its newline) and the black
 * button text colour for the data-capture onboarding step.
 */
using System.Drawing;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Bullseye
{
    public class BullseyeDataCaptureViewModel : BaseDataCaptureViewModel
    {
        public override string HeaderText => "Nice!";

        public override string DetailsText => "Here is an example of the data\nwe capture for every waypoint.";

        public override Color CallToActionButtonTextColor => Color.Black;
    }
}
