using System;

namespace JalvoTro.Web.Api.Models.Tournaments
{
    /// <summary>
    /// Query for the catches one user logged toward one challenge.
    /// </summary>
    public class ParticipatingCatchesRequest
    {
        /// <summary>
        /// Id of the user to retrieve catch information for.
        /// </summary>
        public Guid UserId { get; set; }

        /// <summary>
        /// Id of the challenge to retrieve catch information for.
        /// </summary>
        public long ChallengeId { get; set; }
    }
}
