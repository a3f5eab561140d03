/*
 * Deletes the PackWaypoint rows whose PackId is in the given set: one wrapped read collects them,
 * a failed read is returned unchanged, and the rows are then deleted in chunks.
 */
using PelraRio.LocalStorage.Models.Packs;
using System.Collections.Generic;
using System.Linq;

namespace PelraRio.LocalStorage.Repository
{
    public class PackWaypointRepository : RepositoryBase<PackWaypoint>
    {
        public ServiceResult DeleteAllForPackIds(IEnumerable<int> localPackIds)
        {
            var query = Query(db => db.Table<PackWaypoint>().Where(w => localPackIds.Contains(w.PackId)).ToArray());
            if (query.Failure)
                return query;

            return Delete(query.Payload);
        }
    }
}
