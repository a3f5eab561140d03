/*
 * Carries one challenge's progress for a profile: completion percent, catch count and a nullable
 * completion time.
 */
using System;

namespace JalvoTro.Web.Api.Models.Profile
{
    public class ChallengeParticipationModel
    {
        public long ChallengeId { get; set; }

        public double CompletionPercent { get; set; }

        public DateTimeOffset? Completed { get; set; }

        public int Catches { get; set; }
    }
}
