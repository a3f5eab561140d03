/*
 * Down-only synced subspecies row holding a name, its parent SpeciesId and a numeric WaterType
 * code.
 */
using SQLite;

namespace PelraRio.LocalStorage.Models
{
    public class SubSpecies : BaseSupportsSyncDown, ISupportsSyncDown
    {
        public string Name { get; set; }

        [Column("SpeciesId")]
        public int SpeciesId { get; set; }

        [Column("WaterType")]
        public int WaterType { get; set; }
    }
}
