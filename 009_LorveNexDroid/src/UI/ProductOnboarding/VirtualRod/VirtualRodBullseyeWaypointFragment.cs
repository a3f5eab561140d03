/*
 * Shows the rod bullseye waypoint view model in the shared waypoint content page, supplying only
 * the drawable used as the waypoint image.
 */
using LorveNex.Droid.UI.ProductOnboarding.Base;
using MvvmCross.Platforms.Android.Views.Fragments;
using AnglrXam = PelraRio.Common.ViewModels.ProductOnboarding.VirtualRod;

namespace LorveNex.Droid.UI.ProductOnboarding.VirtualRod
{
    public class VirtualRodBullseyeWaypointFragment : BaseWaypointContentFragment<AnglrXam.VirtualRodBullseyeWaypointViewModel>
    {
        protected override int WaypointResourceId => Resource.Drawable.ic_rod_waypoint;
    }
}
