/*
 * Reuses the base bullseye waypoint onboarding step unchanged, except that the call-to-action
 * button text is drawn white.
 */
using PelraRio.Common.ViewModels.ProductOnboarding.Base;
using System.Drawing;

namespace PelraRio.Common.ViewModels.ProductOnboarding.VirtualRod
{
    public class VirtualRodBullseyeWaypointViewModel : BaseBullseyeWaypointViewModel
    {
        #region properties

        public override Color CallToActionButtonTextColor => Color.White;

        #endregion
    }
}
