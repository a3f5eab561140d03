/*
 * Asks for a user's friends leaderboard, with the tournament id optional.
 */
namespace JalvoTro.Web.Api.Models.Friends
{
    public class FriendsLeaderboardRequestModel
    {
        public string UserId { get; set; }

        public long? TournamentId { get; set; }
    }
}
