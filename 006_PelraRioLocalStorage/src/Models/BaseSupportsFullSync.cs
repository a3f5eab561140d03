/*
 * Abstract base for rows that sync both ways. It adds a local auto-increment key, a unique
 * nullable server key and sync-state flags.
 */
using SQLite;

namespace PelraRio.LocalStorage.Models
{
    public abstract class BaseSupportsFullSync<TServerId> : BaseSupportsSync, ISupportsSync<TServerId>, ISupportsSyncDown where TServerId : struct
    {
        [AutoIncrement, PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        /// Nullable so rows the server has not assigned yet can exist. A SQLite unique index allows
        /// many NULLs.
        /// </summary>
        [Indexed(Unique = true)]
        public TServerId? ServerId { get; set; }

        public bool ShouldSync { get; set; }
        public bool DidFailToSync { get; set; }
        public string SyncFailureReason { get; set; }
    }
}
