using JalvoTro.Shared.Enums;
using System;

namespace JalvoTro.Web.Api.Models.Tournaments
{
    /// <summary>
    /// Challenge definition with its time window and catch target.
    /// </summary>
    public class TournamentModel : BaseModelSupportsSync<long>
    {
        public TournamentType TournamentType { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string RewardsDescription { get; set; }

        public DateTimeOffset Start { get; set; }

        public DateTimeOffset End { get; set; }

        public string ImageUrl { get; set; }

        /// <summary>
        /// Participant count only, not the list of participants.
        /// </summary>
        public int Participants { get; set; }

        public int TargetCatchCount { get; set; }

        /// <summary>
        /// Returns true if the tournament is currently active (i.e. the current date falls between the
        /// <see cref="Start"/> and <see cref="End"/> dates).
        /// </summary>
        public bool IsActive { get; set; }
    }
}
