using JalvoTro.Shared.Enums;
using SQLite;

namespace PelraRio.LocalStorage.Models.Tournaments
{
    /// <summary>
    /// Tournament row keyed by the server id, so Id is not generated locally.
    /// </summary>
    [Table("Tournaments")]
    public class Tournament
    {
        [PrimaryKey]
        public long Id { get; set; }
        /// <summary>
        /// Migration 2 sets this to DateTimeOffset.MinValue ticks on existing rows.
        /// </summary>
        public long LastUpdated { get; set; }
        public string LastUpdatedDto { get; set; }
        [Indexed] // needed because we get last tournament downtime server
        public long? Deleted { get; set; }
        public string DeletedDto { get; set; }
        public string ImageUrl { get; set; }
        // Competition or Challenge
        public TournamentType TournamentType { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string RewardsDescription { get; set; }
        public string StartDto { get; set; }
        /// <summary>
        /// Start and End are tick values paired with their string forms.
        /// </summary>
        public long Start { get; set; }
        public string EndDto { get; set; }
        public long End { get; set; }
        // This number should just be how many participants have completed the challenge.
        public int Participants { get; set; }
        public int TargetCatchCount { get; set; }
        public bool IsActive { get; set; }
    }
}
