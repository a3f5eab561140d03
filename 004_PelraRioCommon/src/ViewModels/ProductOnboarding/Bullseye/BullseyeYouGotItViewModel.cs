/*
 * Confirmation page for this device's waypoint step that restates the base texts and color, so
 * edits here affect only this flow.
 */
using System.Drawing;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Bullseye
{
    public class BullseyeYouGotItViewModel : BaseYouGotItViewModel
    {
        public override string HeaderText => $"You Got It!";
        public override string DetailsText => $"From there you can customize your waypoint at\nanytime during or after your trip.";        
        public override Color CallToActionButtonTextColor => Color.Black;
    }
}
