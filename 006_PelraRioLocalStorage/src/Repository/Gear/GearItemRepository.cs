/*
 * Reads gear items through the synced gear repository base. GetAllForFamily returns every
 * non-deleted item of one family, or an empty array when there are none.
 */
using System.Linq;
using PelraRio.LocalStorage.Models.Gear;
using SQLite;

namespace PelraRio.LocalStorage.Repository.Gear
{
    public class GearItemRepository : SyncGearRepository<GearItem>, ISyncDownRepository<GearItem>
    {
        public ServiceResult<GearItem[]> GetAllForFamily(long gearFamilyId)
        {
            return Query(db => db.Table<GearItem>()
                .Where(bt => bt.Deleted == null && bt.GearFamilyId == gearFamilyId).ToArray());
        }
    }
}
