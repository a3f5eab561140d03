/*
 * Base columns shared by synced rows: an indexed update stamp and deletion stamp, each paired with
 * a string form. A null Deleted marks a live row.
 */
using SQLite;

namespace PelraRio.LocalStorage.Models
{
    public abstract class BaseSupportsSyncDown : BaseSupportsSync, ISupportsSyncDown
    {
        /// <summary>
        /// Unlike the full-sync base, this key has no AutoIncrement.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }
    }

    public abstract class BaseSupportsSync
    {
        [Indexed]
        public long LastUpdated { get; set; }

        public string LastUpdatedDto { get; set; }

        [Indexed]
        public virtual long? Deleted { get; set; }

        public string DeletedDto { get; set; }
    }
}
