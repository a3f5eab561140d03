/*
 * Participants row for one tournament entry, with creation and optional completion stamps and a
 * completion percentage.
 */
using SQLite;
using System.Collections.Generic;

namespace PelraRio.LocalStorage.Models.Tournaments
{
    [Table("Participants")]
    public class Participant : BaseSupportsFullSync<long>
    {
        /// <summary>
        /// Unique index, so there is at most one participant row per tournament.
        /// </summary>
        [Indexed(Unique = true)]
        public long TournamentId { get; set; }        

        public long Created { get; set; }
        public string CreatedDto { get; set; }

        public long? Completed { get; set; }
        public string CompletedDto { get; set; }

        public double CompletionPercent { get; set; }

        /// <summary>
        /// sqlite-net skips this list, so it is not saved with the row.
        /// </summary>
        [Ignore]
        public List<int> CatchWaypoints { get; set; }
    }
}
