/*
 * The five bottom navigation tabs, with Feed first and so the default value.
 */
namespace PelraRio.Common.ViewModels.BottomNavBar
{
    public enum BottomNavBarTab
    {
        Feed,
        Gear,
        Map,
        Logbook,
        Profile
    }
}
