/*
 * Populated gear-change page for this device that restates the base texts and color, so edits here
 * affect only this device's flow.
 */
using System.Drawing;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Bullseye
{
    public class BullseyePopulatedGearChangeWaypointViewModel : BasePopulatedGearChangeViewModel
    {
        public override string HeaderText => $"Boom!";
        public override string DetailsText => $"Quickly record anytime you switch rods or tackle.";        
        public override Color CallToActionButtonTextColor => Color.Black;
    }
}
