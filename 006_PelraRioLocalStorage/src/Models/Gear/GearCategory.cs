/*
 * GearCategories row: a named category tied to a gear type through GearTypeId.
 */
using SQLite;

namespace PelraRio.LocalStorage.Models.Gear
{
    [Table("GearCategories")]
    public class GearCategory : BaseSupportsSyncDown
    {
        public string Name { get; set; }
        public long GearTypeId { get; set; }
    }
}
