/*
 * Returns every Color row from the local store, unfiltered, wrapped in a ServiceResult.
 */
using System.Linq;
using PelraRio.LocalStorage.Models.Gear;

namespace PelraRio.LocalStorage.Repository.Gear
{
    public class ColorRepository : SyncGearRepository<Color>
    {
        public ServiceResult<Color[]> GetAll()
        {
            return Query(db => db.Table<Color>().ToArray());
        }
    }
}
