/*
 * All gear type access is inherited from the synced repository base and the sync-down interface.
 */
using PelraRio.LocalStorage.Models.Gear;

namespace PelraRio.LocalStorage.Repository.Gear
{
    public class GearTypeRepository : SyncGearRepository<GearType>, ISyncDownRepository<GearType>
    {
    }
}
