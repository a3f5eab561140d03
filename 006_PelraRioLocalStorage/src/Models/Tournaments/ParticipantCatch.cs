/*
 * ParticipantCatches row that pairs a participant with a catch waypoint. Both ids are indexed
 * without uniqueness, so either id can repeat.
 */
using SQLite;

namespace PelraRio.LocalStorage.Models.Tournaments
{
    [Table("ParticipantCatches")]
    public class ParticipantCatch
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        [Indexed(Unique = false)]
        public long ParticipantId { get; set; }

        [Indexed(Unique = false)]
        public int CatchWaypointId { get; set; }
    }
}
