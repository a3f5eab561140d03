/*
 * Reads sub-species rows from the local store through the inherited Query and GetItem helpers,
 * which wrap results in ServiceResult. Listing hides rows that have a Deleted value unless asked.
 * A trip's targets are found by collecting SpeciesId values from its TripSpecies rows and matching
 * them against SubSpecies Id.
 */
using System.Linq;
using PelraRio.LocalStorage.Models;
using PelraRio.LocalStorage.Models.Trips;

namespace PelraRio.LocalStorage.Repository
{
    public class SubSpeciesRepository : SyncDownRepository<SubSpecies>
    {
        public ServiceResult<SubSpecies[]> GetAllSubSpecies(bool includeDeleted = false)
        {
            return Query(
                db =>
                {
                    var tableQuery = db.Table<SubSpecies>();
                    // With includeDeleted false, only rows whose Deleted is null are kept.
                    return !includeDeleted
                        ? tableQuery.Where(s => s.Deleted == null).ToArray()
                        : tableQuery.ToArray();
                });
        }

        public ServiceResult<SubSpecies> GetSubSpecies(int subSpeciesId)
        {
            // FirstOrDefault yields null for an unknown Id instead of throwing, unlike the First
            // used by the base Get(int).
            return GetItem(db => db.Table<SubSpecies>().FirstOrDefault(w => w.Id == subSpeciesId));
        }

        public ServiceResult<SubSpecies[]> GetTargetSpeciesForTrip(int tripId)
        {
            return Query(db =>
            {
                var tripTargetSpecies = db.Table<TripSpecies>().Where(ts => ts.TripId == tripId).ToArray();
                var tripSpeciesIds = tripTargetSpecies.Select(ts => ts.SpeciesId).ToArray();
                
                // The TripSpecies rows are read first so their ids can be passed into this second
                // query.
                return db.Table<SubSpecies>().Where(ss => tripSpeciesIds.Contains(ss.Id)).ToArray();
            });
        }
    }
}
