/*
 * One key/value pair for a gear item, stored in GearItemProperties. The database assigns Id, so an
 * item can have many rows.
 */
using SQLite;

namespace PelraRio.LocalStorage.Models.Gear
{
    [Table("GearItemProperties")]
    public class GearItemPropertyValue
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        public long GearItemId { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
