/*
 * Fixed texts for the page that presents sample waypoint data. Its Continue button advances
 * through the base class.
 */
using System.Drawing;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Base
{
    public class BaseDataCaptureViewModel : BaseContentViewModel
    {
        public override string HeaderText => $"Nice!";
        public override string DetailsText => $"Here is an example of the data\nwe capture for every waypoint.";
        public override Color CallToActionButtonTextColor => Color.Black;
    }
}
