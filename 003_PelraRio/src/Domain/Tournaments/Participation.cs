using System;
using JalvoTro.Web.Api.Models.Profile;
using JalvoTro.Web.Api.Models.Tournaments;

namespace PelraRio.Domain.Tournaments
{
    public class Participation
    {
        public long ChallengeId { get; set; }
        public Challenge Challenge { get; set; }
        public DateTimeOffset? Completed { get; set; }
        public double CompletionPercent { get; set; }
        
        // tracks which waypoints are catch waypoints
        public int[] CatchWaypointIds { get; set; }
    }

    public static class ParticipationExtensions
    {
        /// <summary>
        /// ChallengeId comes from the model's TournamentId. The challenge argument is stored as
        /// given and is not checked against that id.
        /// </summary>
        public static Participation ToDomain(this ParticipantModel model, Challenge challenge)
        {
            return new Participation()
            {
                ChallengeId = model.TournamentId,
                Challenge = challenge,
                Completed = model.Completed,
                CompletionPercent = model.CompletionPercent,            
            };
        }

        // Used for challenges profile object
        public static Participation ToDomain(this JalvoTro.Web.Api.Models.Profile.ChallengeParticipationModel model, Challenge challenge)
        {
            // Here ChallengeId is read from the profile model itself, and the challenge argument
            // may be null without failing.
            return new Participation()
            {
                ChallengeId = model.ChallengeId,
                Challenge = challenge,
                Completed = model.Completed,
                CompletionPercent = model.CompletionPercent
            };
        }

        // For the challenges index
        public static Participation ToDomain(this JalvoTro.Web.Api.Models.Tournaments.ChallengeParticipationModel model, Challenge challenge)
        {
            // This overload reads no id from the model: ChallengeId is copied from challenge.Id,
            // so a null challenge throws NullReferenceException.
            return new Participation()
            {
                ChallengeId = challenge.Id,
                Challenge = challenge,
                Completed = model.Completed,
                CompletionPercent = model.CompletionPercent,
            };
        }
    }
}
