/*
 * Trip-to-species link with no Table attribute, so sqlite-net names the table TripSpecies. The
 * Column attributes fix exact column names such as ID, SyncID and SpeciesID.
 */
using SQLite;

namespace PelraRio.LocalStorage.Models.Trips
{
    public class TripSpecies
    {
        [PrimaryKey, AutoIncrement, Column("ID")]
        public int Id { get; set; }

        [Column("ServerId"), Indexed]
        public long ServerId { get; set; }

        [Column("SyncID")]
        public string SyncId { get; set; }

        [Column("TripId"), Indexed]
        public long TripId { get; set; }

        [Column("SpeciesID")]
        public int SpeciesId { get; set; }
    }
}
