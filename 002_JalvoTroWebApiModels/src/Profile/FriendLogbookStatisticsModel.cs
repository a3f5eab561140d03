/*
 * Extends the public logbook statistics with gear details for friends: the most successful rig and
 * gear, and a percentage breakdown by lure gear category.
 */
namespace JalvoTro.Web.Api.Models.Profile
{
    public class FriendLogbookStatisticsModel : PublicLogbookStatisticsModel
    {
        public GearPerformance MostSuccessfulUserRig { get; set; }

        public GearPerformance MostSuccessfulUserGear { get; set; }

        public LureBreakdownItem[] LureBreakdown { get; set; }

        public class LureBreakdownItem
        {
            /// <summary>
            /// Nullable, so a breakdown entry may carry no gear category.
            /// </summary>
            public long? GearCategoryId { get; set; }

            public double Percentage { get; set; }
        }

        public class GearPerformance
        {
            public string GearName { get; set; }

            public string ImageUrl { get; set; }

            public bool IsUserImage { get; set; }

            public int Trips { get; set; }

            public int Catches { get; set; }
        }
    }
}
