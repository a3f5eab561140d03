/*
 * Extends a profile with public logbook statistics, earned badges and a challenge participation
 * overview.
 */
namespace JalvoTro.Web.Api.Models.Profile
{
    public class PublicProfileModel : ProfileModel
    {
        public PublicLogbookStatisticsModel LogbookStatistics { get; set; }

        public UserBadgeModel[] Badges { get; set; }

        public ChallengeParticipationOverview ChallengeOverview { get; set; }
    }
}
