namespace PelraRio.LocalStorage.Models.Trips
{
    /// <summary>
    /// A "light" version of <see cref="Trip"/> for the Logbook view, where we don't want to load waypoints, conditions
    /// and moon phases that take DB queries to load, and thus load more slowly
    /// </summary>
    public interface ITripForLogbook
    {
        /// <summary>
        /// Only columns of the trip row itself appear here, so a logbook list can be built without
        /// the extra queries.
        /// </summary>
        public int Id { get; }
        public string Name { get; }
        public string TripStartDto { get; }
        public string PhotoFileName { get; }
        /// <summary>
        /// TripMode is nullable, so callers must handle trips that have none.
        /// </summary>
        public int? TripMode { get; }
    }
}
