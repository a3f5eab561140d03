/*
 * Reads WeatherConditions rows for sync and for per-trip display. It also looks rows up by local
 * Id or by server-assigned ServerId, and checks whether a ServerId already exists locally. Every
 * call goes through the base helpers Query, GetItem and Check, which return ServiceResults.
 */
using System;
using System.Linq;
using PelraRio.LocalStorage.Models;
using LoggingStopwatch = PelraRio.LoggingStopwatch;

namespace PelraRio.LocalStorage.Repository
{
    public class WeatherConditionsRepository : SyncRepository<WeatherConditions, long>
    {
        /// <summary>
        /// gets the weather conditions to sync.
        /// </summary>
        public ServiceResult<WeatherConditions[]> GetWeatherConditionsToSync()
        {
            return Query(db => db.Table<WeatherConditions>().Where(w => w.ShouldSync).ToArray());
        }
        
        /// <summary>
        /// gets the weather conditions for trip.
        /// </summary>
        public ServiceResult<WeatherConditions[]> GetWeatherConditionsForTrip(long localTripId)
        {
            return Query(db => db.Table<WeatherConditions>().Where(w => w.TripId == localTripId && w.Deleted == null).ToArray());
        }
        
        /// <summary>
        /// Gets the weather conditions.
        /// </summary>
        public ServiceResult<WeatherConditions> GetWeatherConditions(int id)
        {
            // First throws when no row has this Id, so what the caller receives depends on how
            // GetItem handles that exception.
            return GetItem(db => db.Table<WeatherConditions>().First(w => w.Id == id));
        }

        public ServiceResult<WeatherConditions[]> GetByServerIds(System.Collections.Generic.IEnumerable<long> serverIds)
        {
            return Query(db =>
            {
                serverIds = serverIds.ToArray();
                // The whole table is loaded before it is filtered in memory, so the ServerId match
                // runs over every row. Rows without a ServerId are skipped.
                return db.Table<WeatherConditions>().ToArray().Where(t => t.ServerId!=null && serverIds.Contains(t.ServerId.Value)).ToArray();
            });
        }
        
        public ServiceResult<bool> ExistsByServerId(long serverId)
        {
            return Check(db =>
            {
                return db.Table<WeatherConditions>().Any(w => w.ServerId == serverId);
            });
        }
    }
}
