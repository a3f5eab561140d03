/*
 * Tells apart rows in the historic waypoints list: a waypoint type row or a toggle-all row.
 */
namespace PelraRio.Common.ViewModels.FishMode
{
    public enum HistoricWaypointsListItemType
    {
        WaypointType,
        ToggleAll
    }
}
