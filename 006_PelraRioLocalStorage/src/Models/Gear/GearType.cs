/*
 * GearTypes row that adds only a name to the inherited sync-down fields.
 */
using SQLite;

namespace PelraRio.LocalStorage.Models.Gear
{
    [Table("GearTypes")]
    public class GearType : BaseSupportsSyncDown
    {
        public string Name { get; set; }
    }
}
