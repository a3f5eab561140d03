/*
 * One text key/value pair, stored as a row of the Settings table.
 */
using SQLite;

namespace PelraRio.LocalStorage.Models
{
    [Table("Settings")]
    public class Setting
    {
        [AutoIncrement, PrimaryKey]
        public int Id { get; set; }

        public string Key { get; set; }
        public string Value { get; set; }
    }
}
