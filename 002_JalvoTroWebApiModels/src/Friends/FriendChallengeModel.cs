/*
 * Groups one tournament with a participant entry and that participant's catches, as listed under a
 * friend's profile.
 */
using System.Collections.Generic;
using JalvoTro.Web.Api.Models.Catch;
using JalvoTro.Web.Api.Models.Tournaments;

namespace JalvoTro.Web.Api.Models.Friends
{
    public class FriendChallengeModel
    {
        public TournamentModel Tournament { get; set; }

        public ParticipantModel Participant { get; set; }

        public List<CatchModelV3> Catches { get; set; }
    }
}
