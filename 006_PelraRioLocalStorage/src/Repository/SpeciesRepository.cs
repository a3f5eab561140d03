/*
 * Returns Species rows, including deleted ones by default; passing false adds a Deleted IS NULL
 * filter to the table query, so that filtering happens in SQL.
 */
using PelraRio.LocalStorage.Models;
using SQLite;
using System.Linq;

namespace PelraRio.LocalStorage.Repository
{
    public class SpeciesRepository : SyncDownRepository<Species>
    {
        public ServiceResult<Species[]> GetAllSpecies(bool includeDeleted = true)
        {
            return Query(db =>
            {
                TableQuery<Species> query = db.Table<Species>();

                if (!includeDeleted)
                {
                    query = query.Where(s => s.Deleted == null);
                }

                return query.ToArray();
            });
        }
    }
}
