/*
 * Describes the fields a locally stored row needs in order to take part in server sync. Every such
 * row has a local Id and update and deletion stamps, each held both as a number and as a string.
 * Rows that also sync upward add a server id and sync-status flags.
 */
namespace PelraRio.LocalStorage
{
    public interface ISupportsSyncDown
    {
        int Id { get; }
        
        public long LastUpdated { get; set; }
        public string LastUpdatedDto { get; set; }
        public long? Deleted { get; set; }
        public string DeletedDto { get; set; }
    }
    
    /// <summary>
    /// TServerId must be a value type so that ServerId can be declared nullable, which lets a row
    /// hold no server id at all.
    /// </summary>
    public interface ISupportsSync<TServerId> : ISupportsSyncDown
        where TServerId : struct
    {
        public TServerId? ServerId { get; set; }
        public bool ShouldSync { get; set; }
        public bool DidFailToSync { get; set; }
        public string SyncFailureReason { get; set; }
    }
}
