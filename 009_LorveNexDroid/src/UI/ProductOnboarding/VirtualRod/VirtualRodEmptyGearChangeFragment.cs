/*
 * Presents the VirtualRod empty gear-change step on the shared empty gear-change waypoint screen
 * without changes.
 */
using PelraRio.Common.ViewModels.ProductOnboarding.VirtualRod;
using LorveNex.Droid.UI.ProductOnboarding.Base;

namespace LorveNex.Droid.UI.ProductOnboarding.VirtualRod
{
    public class VirtualRodEmptyGearChangeFragment : BaseEmptyGearChangeWaypointFragment<VirtualRodEmptyGearChangeViewModel> { }
}
