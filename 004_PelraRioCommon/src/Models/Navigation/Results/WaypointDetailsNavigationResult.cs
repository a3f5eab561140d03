namespace PelraRio.Common.Models.Navigation.Results
{
    /// <summary>
    /// When the WaypointDetailsContent pops, this result is given
    /// specifically when the edit specific fish or type buttons are
    /// tapped.
    ///
    /// The result type can be null if the title is tapped, which results
    /// in a dismissal of the content or will launch the edit content with
    /// a new modal
    /// </summary>
    public class WaypointDetailsNavigationResult
    {
        /// <remarks>
        /// If this is ever false and the caller (ie: UserTripDetailsViewModel) is going to look at 'WasDeleted' and
        /// using it to control whether it refreshes or not, it MUST check EditTypeRequested first, because if it is false,
        /// WasDeleted may or may not actually be valid, depending on whether the user went into edit mode and did a save and did not
        /// delete or didn't go into edit mode and deleted.
        /// </remarks>
        public bool EditTypeRequested { get; }

        /// <summary>
        /// Only reliable after checking EditTypeRequested, as the remark above explains.
        /// </summary>
        public bool WasDeleted { get; }

        public WaypointDetailsNavigationResult(
            bool editTypeRequested,
            bool wasDeleted)
        {
            EditTypeRequested = editTypeRequested;
            WasDeleted = wasDeleted;
        }
    }
}
