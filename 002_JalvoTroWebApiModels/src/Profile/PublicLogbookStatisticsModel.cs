/*
 * Publicly visible logbook statistics: per-month trip and catch counts, distance in miles and
 * species count.
 */
namespace JalvoTro.Web.Api.Models.Profile
{
    public class PublicLogbookStatisticsModel
    {
        public int[] RecentTripsByMonth { get; set; }

        public int[] RecentCatchesByMonth { get; set; }

        public double DistanceMiles { get; set; }

        public int SpeciesCount { get; set; }
    }
}
