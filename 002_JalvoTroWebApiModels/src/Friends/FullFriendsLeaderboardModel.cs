/*
 * Wraps several per-tournament friends leaderboards into one response.
 */
using System.Collections.Generic;

namespace JalvoTro.Web.Api.Models.Friends
{
    public class FullFriendsLeaderboardModel
    {
        public IEnumerable<FriendsLeaderboardModel> Leaderboards { get; set; }
    }
}
