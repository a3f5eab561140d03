/*
 * Groups a profile's challenge participation into live, upcoming and ended arrays, each with its
 * own total count.
 */
namespace JalvoTro.Web.Api.Models.Profile
{
    public class ChallengeParticipationOverview
    {
        /// <summary>
        /// Nothing here ties a total to the Length of its matching array.
        /// </summary>
        public int TotalLiveChallenges { get; set; }

        public int TotalUpcomingChallenges { get; set; }

        public int TotalEndedChallenges { get; set; }

        public ChallengeParticipationModel[] LiveChallenges { get; set; }

        public ChallengeParticipationModel[] UpcomingChallenges { get; set; }

        public ChallengeParticipationModel[] EndedChallenges { get; set; }
    }
}
