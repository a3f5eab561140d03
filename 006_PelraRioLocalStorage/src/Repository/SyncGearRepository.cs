/*
 * Offers Id lookups for gear types that derive from BaseSupportsSyncDown, using typed table
 * queries rather than raw SQL.
 */
using System.Collections.Generic;
using System.Linq;
using PelraRio.LocalStorage.Models;

namespace PelraRio.LocalStorage.Repository
{
    public class SyncGearRepository<T> : RepositoryBase<T>, ISyncDownRepository<T> where T : BaseSupportsSyncDown, new()
    {
        public ServiceResult<T> Get(int id)
        {
            return GetItem(db => db.Table<T>().First(t => t.Id == id));
        }

        public ServiceResult<T[]> Get(IReadOnlyCollection<int> ids)
        {
            // The whole table is loaded before filtering, so the Contains check runs in memory for
            // every row.
            return Query(db => db.Table<T>().ToArray().Where(t => ids.Contains(t.Id)).ToArray());
        }
    }
}
