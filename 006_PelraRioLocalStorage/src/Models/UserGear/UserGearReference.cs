/*
 * Row in UserGearReferences that ties a snapshot id to a typed id. It declares no key attribute,
 * and ToString prints the type and id.
 */
using SQLite;

namespace PelraRio.LocalStorage.Models.UserGear
{
    [Table("UserGearReferences")]
    public class UserGearReference
    {
        public int UserGearSnapshotId { get; set; }
        public int Id { get; set; }
        public string Type { get; set; }

        public override string ToString()
        {
            return $"{nameof(UserGearReference)} | {Type}: {Id}";
        }
    }
}
