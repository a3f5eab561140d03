/*
 * Shows the Bullseye waypoint onboarding step on the shared waypoint content screen, supplying
 * only the bullseye_waypoint drawable as its image.
 */
using PelraRio.Common.ViewModels.ProductOnboarding.Bullseye;
using LorveNex.Droid.UI.ProductOnboarding.Base;

namespace LorveNex.Droid.UI.ProductOnboarding.Bullseye
{
    public class BullseyeBullseyeWaypointFragment : BaseWaypointContentFragment<BullseyeBullseyeWaypointViewModel>
    {
        protected override int WaypointResourceId => Resource.Drawable.bullseye_waypoint;
    }
}
