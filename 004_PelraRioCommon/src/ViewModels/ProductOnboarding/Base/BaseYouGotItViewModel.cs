/*
 * Fixed texts for the page that confirms the waypoint step and says the waypoint can be customized
 * later. Continue advances through the base class.
 */
using System.Drawing;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Base
{
    public class BaseYouGotItViewModel : BaseContentViewModel
    {
        public override string HeaderText => $"You Got It!";
        public override string DetailsText => $"From there you can customize your waypoint at\nanytime during or after your trip.";        
        public override Color CallToActionButtonTextColor => Color.Black;
    }
}
