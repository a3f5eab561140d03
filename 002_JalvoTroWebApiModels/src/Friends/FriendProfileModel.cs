/*
 * A friend's profile data: the friend's basic details, badges, statistics and tournament
 * challenges with catches.
 */
using System.Collections.Generic;

namespace JalvoTro.Web.Api.Models.Friends
{
    public class FriendProfileModel
    {
        public FriendModel User { get; set; }

        public List<UserBadgeModel> Badges { get; set; }

        public FriendStatisticsModel Statistics { get; set; }

        public List<FriendChallengeModel> Challenges { get; set; }
    }
}
