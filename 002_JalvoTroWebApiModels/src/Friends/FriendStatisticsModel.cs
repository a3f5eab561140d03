/*
 * Summary numbers for a friend: recent trip counts per month, the ratios of trips by motor, by
 * paddle and on foot, and totals for catches, distance in miles, species and trips.
 */
namespace JalvoTro.Web.Api.Models.Friends
{
    public class FriendStatisticsModel
    {
        public int[] RecentTripsByMonth { get; set; }

        public float TripsByMotorRatio { get; set; }

        public float TripsByPaddleRatio { get; set; }

        public float TripsOnFootRatio { get; set; }

        public int CatchesCount { get; set; }

        public double DistanceMiles { get; set; }

        public int SpeciesCount { get; set; }

        public int TripsCount { get; set; }
    }
}
