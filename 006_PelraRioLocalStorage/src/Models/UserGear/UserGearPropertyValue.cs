using SQLite;

namespace PelraRio.LocalStorage.Models.UserGear
{
    /// <summary>
    /// Free-form key and value properties attached to one UserGear row.
    /// </summary>
    [Table("UserGearProperties")]
    public class UserGearPropertyValue
    {
        [AutoIncrement, PrimaryKey]
        public long Id { get; set; }

        // Foreign key to the UserGear item
        public long UserGearId { get; set; }

        // The name of the property
        public string Key { get; set; }

        // The value of the property
        public string Value { get; set; }
    }
}
