using System;
using System.Collections.Generic;

namespace JalvoTro.Web.Api.Models.Tournaments
{
    /// <summary>
    /// One user's entry in a tournament.
    /// </summary>
    public class ParticipantModel : BaseModelSupportsSync<long>
    {
        public long TournamentId { get; set; }

        /// <summary>
        /// Value will range between 0.00 and 1.00.  Anything less than 1.00 means participant
        /// has not completed the tournament.
        /// </summary>
        public double CompletionPercent { get; set; }

        /// <summary>
        /// Entry creation time; Completed stays null until the tournament is finished.
        /// </summary>
        public DateTimeOffset Created { get; set; }

        public DateTimeOffset? Completed { get; set; }

        /// <summary>
        /// Optional.  If present this is a reference to the waypoints that
        /// participated in the participants completion of the tournament.
        /// </summary>
        public IEnumerable<long> CatchWaypointIds { get; set; }
    }
}
