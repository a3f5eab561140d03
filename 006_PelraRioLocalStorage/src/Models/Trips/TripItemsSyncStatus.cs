/*
 * Immutable pair of flags: whether all items are synced and whether any are stuck. Only the
 * constructor sets them.
 */
namespace PelraRio.LocalStorage.Models.Trips
{
    public class TripItemsSyncStatus
    {
        public bool AllItemsSynced { get; private set; }
        public bool AnyItemsStuck { get; private set; }

        public TripItemsSyncStatus(bool allItemsSynced, bool anyItemsStuck)
        {
            this.AllItemsSynced = allItemsSynced;
            this.AnyItemsStuck = anyItemsStuck;
        }
    }
}
