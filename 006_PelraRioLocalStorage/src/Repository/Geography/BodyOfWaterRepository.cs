/*
 * Reports whether a body of water with the given id exists locally; Any avoids loading the row.
 */
using System.Linq;
using PelraRio.LocalStorage.Models.Geography;

namespace PelraRio.LocalStorage.Repository.Geography
{
    public class BodyOfWaterRepository : SyncDownRepository<BodyOfWater>
    {
        public ServiceResult<bool> Exists(long bodyOfWaterId)
        {
            return Check(db => db.Table<BodyOfWater>().Any(ug => ug.Id == bodyOfWaterId));
        }
    }
}
