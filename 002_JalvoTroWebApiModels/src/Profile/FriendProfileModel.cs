/*
 * Adds friend-level statistics alongside the inherited public LogbookStatistics.
 */
namespace JalvoTro.Web.Api.Models.Profile
{
    public class FriendProfileModel : PublicProfileModel
    {
        public FriendLogbookStatisticsModel FriendLogbookStatistics { get; set; }
    }
}
