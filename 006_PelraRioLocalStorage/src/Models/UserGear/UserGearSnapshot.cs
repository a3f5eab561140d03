/*
 * Key-only snapshot row. References and waypoints store its Id.
 */
using SQLite;

namespace PelraRio.LocalStorage.Models.UserGear
{
    [Table("UserGearSnapshots")]
    public class UserGearSnapshot
    {
        [AutoIncrement, PrimaryKey]
        public int Id { get; set; }
    }
}
