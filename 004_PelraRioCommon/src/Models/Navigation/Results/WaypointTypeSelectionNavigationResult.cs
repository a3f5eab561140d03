/*
 * Carries the chosen waypoint type back to the caller, with optional notes.
 */
using JalvoTro.Shared;

namespace PelraRio.Common.Models.Navigation.Results
{
    /// <summary>
    /// Result for when the WaypointTypeSelectionViewModel pops
    /// </summary>
    public class WaypointTypeSelectionNavigationResult
    {
        public WaypointType WaypointType { get; }
        /// <summary>
        /// Null when the caller omits notes, because the constructor default is null rather than an
        /// empty string.
        /// </summary>
        public string? Notes { get; }

        public WaypointTypeSelectionNavigationResult(
            WaypointType waypointType,
            string? notes = null)
        {
            WaypointType = waypointType;
            Notes = notes;
        }
    }
}
