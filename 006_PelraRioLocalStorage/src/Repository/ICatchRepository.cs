using System.Collections.Generic;
using SQLite;
using JalvoTro.Shared;
using PelraRio.LocalStorage.Models;

namespace PelraRio.LocalStorage.Repository
{
    /// <summary>
    /// Every method returns a ServiceResult rather than throwing, so callers check the result for
    /// failure.
    /// </summary>
    public interface ICatchRepository
    {
        /// <summary>
        /// Gets any catches that haven't been synced to the server - either they're completely new and were never
        /// synced before, OR they've been updated since their last sync, OR they're marked for deletion
        /// </summary>
        /// <remarks>
        /// It returns every trait of every catch object till we can optimize for bandwidth
        /// </remarks>
        /// <returns></returns>
        public ServiceResult<Catch[]> GetCatchesToSync();

        /// <summary>
        /// Gets all the local catches for a given trip. The returned catches contain every property that we expect the
        /// client to use; that's all for performance reasons
        /// </summary>
        /// <param name="tripId"></param>
        /// <returns></returns>
        public ServiceResult<Catch[]> GetCatches(int tripId);
        
        /// <summary>
        /// Gets all the local catches that correspond to the given server Ids
        /// </summary>
        /// <param name="serverIds"></param>
        /// <returns></returns>
        ServiceResult<Catch[]> GetCatchesByServerIds(IEnumerable<long> serverIds);

        /// <summary>
        /// Gets a single catch by its ID; returns null if it doesn't exist. The returned catch contains every property
        /// that we expect the client to use; that's all for performance reasons
        /// </summary>
        /// <param name="catchId"></param>
        /// <returns></returns>
        public ServiceResult<Catch> GetCatch(int catchId);

        /// <summary>
        /// Gets a single catch by its waypointID; returns null if it doesn't exist. The returned catch contains every property
        /// that we expect the client to use; that's all for performance reasons
        /// </summary>
        /// <param name="waypointId"></param>
        /// <returns></returns>
        public ServiceResult<Catch> GetCatchByWaypointId(int waypointId);

        /// <summary>
        /// Gets the catches that belong to the given waypoint IDs
        /// </summary>
        ServiceResult<Catch[]> GetCatchesByWaypointIds(IEnumerable<int> waypointIds);
        
        /// <summary>
        /// Gets the total number of catch rows in the database
        /// </summary>
        /// <returns></returns>
        public ServiceResult<int> GetTotalCatchCount();

        /// <summary>
        /// Gets all the catches that reference a WaypointSpecies row (i.e., the user set the fish species)
        /// </summary>
        /// <returns></returns>
        public ServiceResult<Catch[]> GetCatchesWithSpecies();
        
        /// <summary>
        /// Inserts a whole batch, and unlike the single-item overload returns no generated id.
        /// </summary>
        public ServiceResult Insert(IEnumerable<Catch> catches);

        public ServiceResult Update(Catch @catch);
        /// <summary>
        /// Returns the new catch's local id.
        /// </summary>
        public ServiceResult<int> Insert(Catch @catch);

        public ServiceResult Delete(Catch @catch);

        /// <summary>
        /// Returns at most one catch for each species.
        /// </summary>
        public ServiceResult<Catch[]> GetFirstCatchOfEachSpecies();

        /// <summary>
        /// Both bounds are in ticks; the result is waypoints rather than catches.
        /// </summary>
        public ServiceResult<IEnumerable<Waypoint>> CatchWaypointsInTimespan(long startTicks, long endTicks);
    }
}
