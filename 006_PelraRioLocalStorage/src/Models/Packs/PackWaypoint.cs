/*
 * Links a pack to a waypoint. The database assigns the Id of each link.
 */
using SQLite;

namespace PelraRio.LocalStorage.Models.Packs
{
    [Table("PackWaypoints")]
    public class PackWaypoint
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int PackId { get; set; }
        public int WaypointId { get; set; }
    }
}
