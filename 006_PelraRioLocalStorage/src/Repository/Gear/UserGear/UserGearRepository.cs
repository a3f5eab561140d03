/*
 * Reads user gear rows from the local SQLite store and returns every answer as a ServiceResult.
 * Most methods pass a lambda to a base helper (Query, GetItem, GetItemEmptyOk, Check). The two
 * media-name methods do the work by hand: they time the call, take the shared access lock, open
 * the shared connection and turn any exception into a failure. Most lookups skip soft-deleted rows
 * by requiring Deleted to be null. Get(int), GetByServerId and GetItemsToSync do not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelraRio.LocalStorage.Models.UserGear;
using SQLite;

namespace PelraRio.LocalStorage.Repository.Gear.UserGear
{
    public class UserGearRepository : RepositoryBase<Models.UserGear.UserGear>, ISyncRepository<Models.UserGear.UserGear, long>
    {
        /// <summary>
        /// Returns the non-empty ImageUrl values of live gear. The query selects one column and
        /// maps it onto UserGear objects, so only ImageUrl is filled in each.
        /// </summary>
        public ServiceResult<String[]> GetOwnedMediaNames()
        {
            // Nesting order matters: the connection is disposed before the lock is released, so no
            // other caller uses the shared connection meanwhile. WorkingTime times only the query
            // itself.
            using (var speedLog = new LoggingStopwatch("Repo Speed | " + CallingClassAndMethodName(), _maxAllowedTime))
            {
                try
                {
                    using (RepositoryBase.AccessLock.Lock())
                    {
                        using (var conn = RepositoryBase.ZaldevanSQLiteConnection)
                        {
                            using (speedLog.WorkingTime)
                            {
                                var imageUrls = from g in conn.Query<Models.UserGear.UserGear>("SELECT ImageUrl FROM UserGear WHERE Deleted IS NULL AND ImageUrl IS NOT NULL AND ImageUrl <> ''")
                                                select g.ImageUrl;
                                return ServiceResult<String[]>.IsSuccess(imageUrls.SafeToArray());
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // On any exception, HandleException supplies the message and the payload is
                    // null.
                    return ServiceResult<String[]>.IsFailure(HandleException(ex), null);
                }
            }
        }

        /// <summary>
        /// Same steps as GetOwnedMediaNames, but yields the ImageUrl of the GearFamilies row that
        /// each live UserGear row points to.
        /// </summary>
        public ServiceResult<String[]> GetUsedAnglrMediaNames()
        {
            using (var speedLog = new LoggingStopwatch("Repo Speed | " + CallingClassAndMethodName(), _maxAllowedTime))
            {
                try
                {
                    using (RepositoryBase.AccessLock.Lock())
                    {
                        using (var conn = RepositoryBase.ZaldevanSQLiteConnection)
                        {
                            using (speedLog.WorkingTime)
                            {
                                // Written as a LEFT JOIN, but the WHERE on GearFamilies.ImageUrl
                                // drops gear with no matching family, so it acts as an inner join.
                                // A family shared by several gear rows yields its URL once per
                                // row.
                                var imageUrls = from g in conn.Query<Models.UserGear.UserGear>("SELECT GearFamilies.ImageUrl FROM UserGear LEFT JOIN GearFamilies ON GearFamilies.Id = UserGear.GearFamilyId WHERE UserGear.Deleted IS NULL AND GearFamilies.ImageUrl IS NOT NULL AND GearFamilies.ImageUrl <> ''")

                                                select g.ImageUrl;
                                return ServiceResult<String[]>.IsSuccess(imageUrls.SafeToArray());
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    return ServiceResult<String[]>.IsFailure(HandleException(ex), null);
                }
            }
        }

        /// <summary>
        /// gearTypeId goes in as a ? parameter, and only live gear whose family has that type is
        /// returned.
        /// </summary>
        public ServiceResult<Models.UserGear.UserGear[]> GetAll(long gearTypeId)
        {
            return Query((db) => db.Query<Models.UserGear.UserGear>("SELECT UserGear.* FROM UserGear INNER JOIN GearFamilies ON GearFamilies.Id = UserGear.GearFamilyId WHERE UserGear.Deleted is null and GearFamilies.GearTypeId = ?", gearTypeId).ToArray());
        }

        /// <summary>
        /// Returns the row even if soft-deleted. First throws when no row has this Id.
        /// </summary>
        public ServiceResult<Models.UserGear.UserGear> Get(int id)
        {
            return GetItem((db) => db.Table<Models.UserGear.UserGear>().First((b) => b.Id == id));
        }

        /// <summary>
        /// The ids are joined into the SQL text, so {3,7} gives "Id IN (3,7)". An empty sequence
        /// gives "IN ()", which SQLite accepts and which matches nothing.
        /// </summary>
        public ServiceResult<Models.UserGear.UserGear[]> Get(IEnumerable<int> ids)
        {
            return Query((db) => db.Query<Models.UserGear.UserGear>("SELECT * FROM UserGear WHERE Id IN (" + String.Join(",", ids) + ") AND Deleted is null").ToArray());
        }

        /// <summary>
        /// Includes deleted rows. The long is lifted to long?, so rows with a null ServerId never
        /// match.
        /// </summary>
        public ServiceResult<Models.UserGear.UserGear> GetByServerId(long userGearServerId)
        {
            return GetItem((db) => db.Table<Models.UserGear.UserGear>().First((b) => b.ServerId == userGearServerId));
        }

        /// <summary>
        /// Same joined-list approach as Get(ids), keyed by ServerId, and returns live rows only.
        /// </summary>
        public ServiceResult<Models.UserGear.UserGear[]> GetByServerIds(IReadOnlyCollection<long> userGearServerIds)
        {
            return Query((db) => db.Query<Models.UserGear.UserGear>("SELECT * FROM UserGear WHERE ServerId IN (" + String.Join(",", userGearServerIds) + ") AND Deleted is null").ToArray());
        }

        public ServiceResult<bool> UserHasItem(long gearFamilyId)
        {
            // Soft-deleted rows do not count here, since Deleted must be null.
            return Check((db) => db.Table<Models.UserGear.UserGear>().Any(ug => ug.Deleted == null && ug.GearFamilyId == gearFamilyId));
        }

        /// <summary>
        /// sqlite-net turns Contains on the array into an SQL IN list.
        /// </summary>
        public ServiceResult<Models.UserGear.UserGear[]> GetForGearFamilies(long[] gearFamilyIds)
        {
            return Query((db) => db.Table<Models.UserGear.UserGear>().Where(ub => ub.Deleted == null && gearFamilyIds.Contains(ub.GearFamilyId)).ToArray());
        }

        /// <summary>
        /// brandId is passed before gearTypeId to match the order of the ? placeholders.
        /// </summary>
        public ServiceResult<Models.UserGear.UserGear[]> GetAllItemsForBrand(long gearTypeId, long brandId)
        {
            return Query((db) => db.Query<Models.UserGear.UserGear>("SELECT UserGear.* FROM UserGear INNER JOIN GearFamilies ON GearFamilies.Id = UserGear.GearFamilyId WHERE UserGear.Deleted IS NULL AND GearFamilies.BrandId IS NOT NULL AND GearFamilies.BrandId = ? AND GearFamilies.GearTypeId = ?", brandId, gearTypeId).ToArray());
        }

        /// <summary>
        /// A null or blank id returns success with a null payload and no query. Otherwise the input
        /// is upper-cased and compared exactly, so "ab12" finds only a live row whose DeviceId is
        /// "AB12". FirstOrDefault gives null when none matches.
        /// </summary>
        public ServiceResult<Models.UserGear.UserGear> GetByDeviceId(string deviceId)
        {
            if (String.IsNullOrWhiteSpace(deviceId)) return ServiceResult<Models.UserGear.UserGear>.IsSuccess(null);

            var capsDeviceId = deviceId.ToUpper();
            return GetItemEmptyOk((db) => db.Table<Models.UserGear.UserGear>().FirstOrDefault((b) => b.DeviceId == capsDeviceId && b.Deleted == null));
        }

        /// <summary>
        /// Returns every row flagged ShouldSync, soft-deleted ones included, since Deleted is not
        /// checked here.
        /// </summary>
        public ServiceResult<Models.UserGear.UserGear[]> GetItemsToSync()
        {

            return Query((db) =>
            {
                return db.Table<Models.UserGear.UserGear>().Where(t => t.ShouldSync).ToArray();
            });
        }
    }
}
