/*
 * Supplies the fixed header, details text and black call-to-action text colour for the
 * waypoint-drop onboarding step; everything else about the step is inherited from
 * BaseBullseyeWaypointViewModel.
 */
using System.Drawing;
using JalvoTro.Shared.Enums;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;
using PelraRio.Domain;
using MvvmCross;
using MvvmCross.Commands;
using Newtonsoft.Json;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Bullseye
{
    public class BullseyeBullseyeWaypointViewModel : BaseBullseyeWaypointViewModel
    {
        public override string HeaderText => "Boom!";

        public override string DetailsText => "This drops a customizable Bullseye waypoint. You can edit this to be whatever you would like.";

        public override Color CallToActionButtonTextColor => Color.Black;
    }
}
