/*
 * Holds precomputed log statistics: monthly trip and catch counts, travel mode ratios, distance,
 * species count and the most successful gear ids. The constructor only copies its arguments, and
 * nothing here checks array lengths, ratio ranges or totals.
 */
namespace PelraRio.Common.Models.Navigation.Bundles
{
    public class LogStatisticsBundle
    {
        /// <summary>
        /// The arrays are stored as passed, so the caller and every reader share the same
        /// instances.
        /// </summary>
        public int[] RecentTripsByMonth { get; set; }
        public int[] RecentCatchesByMonth { get; set; }

        public float TripsByMotorRatio { get; set; }
        public float TripsByPaddleRatio { get; set; }
        public float TripsOnFootRatio { get; set; }

        public double DistanceMiles { get; set; }

        public int SpeciesCount { get; set; }

        /// <summary>
        /// Null means that no most successful rig or gear id was supplied.
        /// </summary>
        public long? MostSuccessfulUserRigId { get; set; }
        public long? MostSuccessfulUserGearId { get; set; }

        public LogStatisticsBundle(int[] recentTripsByMonth, int[] recentCatchesByMonth, float motorRatio, float paddleRatio, float footRatio, double distanceMiles, int speciesCount, long? mostSuccessfulUserRigId, long? mostSuccessfulUserGearId)
        {
            RecentTripsByMonth = recentTripsByMonth;
            RecentCatchesByMonth = recentCatchesByMonth;

            TripsByMotorRatio = motorRatio;
            TripsByPaddleRatio = paddleRatio;
            TripsOnFootRatio = footRatio;

            DistanceMiles = distanceMiles;

            SpeciesCount = speciesCount;

            MostSuccessfulUserRigId = mostSuccessfulUserRigId;
            MostSuccessfulUserGearId = mostSuccessfulUserGearId;
        }

    }
}
