/*
 * One catch in the Catches table, tied to its waypoint through the indexed WaypointId. Length and
 * weight are kept as text, and the other fields are optional numbers.
 */
using System;
using SQLite;

namespace PelraRio.LocalStorage.Models
{
    [Table("Catches")]
    public class Catch
    {
        [AutoIncrement, PrimaryKey] public int Id { get; set; }
        public Int64? SubSpeciesId { get; set; }
        public string Length { get; set; }
        public string Weight { get; set; }
        public int? Harvest { get; set; }
        public Int64? MethodId { get; set; }

        [Indexed(Name = "idx_catches_waypointId")]
        public int WaypointId { get; set; }
    }
}
