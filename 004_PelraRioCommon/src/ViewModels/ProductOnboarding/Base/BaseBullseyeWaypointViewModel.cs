/*
 * Fixed texts for the onboarding page about dropping a waypoint. Its inherited Continue button
 * moves to the next queued page.
 */
using System.Drawing;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Base
{
    public class BaseBullseyeWaypointViewModel : BaseContentViewModel
    {
        public override string HeaderText => $"Boom!";
        public override string DetailsText => $"This drops a customizable Bullseye waypoint. You can edit this to be whatever you would like.";
        public override Color CallToActionButtonTextColor => Color.Black;
    }
}
