/*
 * Holds a profile's summary counts of catches, trips, friends, challenges and badges.
 */
namespace JalvoTro.Web.Api.Models.Profile
{
    public class ProfileSummaryStats
    {
        public int Catches { get; set; }

        public int Trips { get; set; }

        public int Friends { get; set; }

        public int Challenges { get; set; }

        public int Badges { get; set; }
    }
}
