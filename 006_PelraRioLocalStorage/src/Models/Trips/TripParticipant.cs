/*
 * TripParticipants row linking a user id string to a trip. The database assigns Id.
 */
using SQLite;

namespace PelraRio.LocalStorage.Models.Trips
{
    [Table("TripParticipants")]
    public class TripParticipant
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int TripId { get; set; }
        public string UserId { get; set; }
    }
}
