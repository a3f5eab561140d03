/*
 * One tournament's leaderboard limited to friends; each entry pairs a friend with their
 * participant record and catches, and FullFriendsLeaderboardModel collects several such boards.
 */
using System.Collections.Generic;
using JalvoTro.Web.Api.Models.Catch;
using JalvoTro.Web.Api.Models.Tournaments;

namespace JalvoTro.Web.Api.Models.Friends
{
    public class FriendsLeaderboardModel
    {
        public long TournamentId { get; set; }

        public IEnumerable<FriendsLeaderboardEntryModel> Entries { get; set; }
    }

    public class FriendsLeaderboardEntryModel
    {
        public FriendModel Friend { get; set; }

        public ParticipantModel Participant { get; set; }

        public List<CatchModelV3> Catches { get; set; }
    }
}
