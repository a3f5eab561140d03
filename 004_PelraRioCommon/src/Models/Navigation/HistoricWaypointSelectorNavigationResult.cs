/*
 * Carries back the waypoint types chosen on a historic waypoint selector, turning the given
 * sequence into an array with SafeToArray.
 */
using System.Collections.Generic;
using JalvoTro.Shared;

namespace PelraRio.Common.Models.Navigation
{
    public class HistoricWaypointSelectorNavigationResult
    {
        public WaypointType[] SelectedWaypointTypes { get; }

        public HistoricWaypointSelectorNavigationResult(IEnumerable<WaypointType> selectedWaypointTypes)
        {
            SelectedWaypointTypes = selectedWaypointTypes.SafeToArray();
        }
    }
}
