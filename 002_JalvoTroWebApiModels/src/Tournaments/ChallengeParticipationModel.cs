/*
 * Challenge progress from the participant side: the profile taking part, completion percent, catch
 * count and a nullable completion time.
 */
using JalvoTro.Web.Api.Models.Profile;
using System;

namespace JalvoTro.Web.Api.Models.Tournaments
{
    public class ChallengeParticipationModel
    {
        public ProfileModel Participant { get; set; }

        public double CompletionPercent { get; set; }

        public DateTimeOffset? Completed { get; set; }

        public int Catches { get; set; }
    }
}
