/*
 * Reads gear categories from the local store: the non-deleted ones for one gear type, or a single
 * category by id.
 */
using System.Linq;
using PelraRio.LocalStorage.Models.Gear;

namespace PelraRio.LocalStorage.Repository.Gear
{
    public class GearCategoryRepository : SyncGearRepository<GearCategory>
    {
        public ServiceResult<GearCategory[]> GetCategoriesForTypeNotDeleted(long gearTypeId)
        {
            return Query(db => db.Table<GearCategory>().Where(bt => bt.Deleted == null && bt.GearTypeId == gearTypeId).ToArray());
        }
        
        public ServiceResult<GearCategory> Get(int id)
        {
            // First throws when no id matches, so a missing category reaches GetItem as an
            // exception, not a null.
            return GetItem(db => db.Table<GearCategory>().First(bc => bc.Id == id));
        }
    }
}
