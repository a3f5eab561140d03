/*
 * Reads user badge rows from local storage, turns each into a domain badge with its brand looked
 * up, and writes new badges, seen marks and soft deletes back. Every read path maps rows through
 * the private Get, logging and skipping rows that fail to map. The max variants then keep only the
 * highest level per badge type and brand, newest earned first. Every write sets ShouldSync on the
 * row and enqueues its id with the upload service only after the repository accepts the insert or
 * update.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PelraRio.Common.Services.Data.Gear;
using PelraRio.Common.Services.Sync;
using PelraRio.Domain;
using PelraRio.LocalStorage.Repository;
using PelraRio.LocalStorage.Repository.Gear;

namespace PelraRio.Common.Services.Data
{
    public class UserBadgeDataService
    {
        private readonly UserBadgeRepository _userBadgeRepository;
        private readonly BrandRepository _brandRepository;
        /// <summary>
        /// Each queued id is tagged with the domain UserBadge type, not the storage model type.
        /// </summary>
        private readonly DataUploadService _uploader;

        public UserBadgeDataService(UserBadgeRepository userBadgeRepository, BrandRepository brandRepository, DataUploadService uploader)
        {
            _userBadgeRepository = userBadgeRepository;
            _brandRepository = brandRepository;
            _uploader = uploader;
        }

        /// <summary>
        /// Gets all badges for the current user, includes userbadges the user hasn't earned yet, but where A) they have qualified for, B) they have exceeded.  Only returns the
        /// max one for each type->brand combination, so could return 3 instances of a type, if there are 3 brands they have badges for
        /// </summary>
        public ServiceResult<UserBadge[]> GetAllMaxBadges()
        {
            //NOTE: We can't just order by level, as a bow @7' is higher than a rod @6', but we want the rod.

            try
            {
                // A failed repository read fails the whole call, but a single row that cannot be
                // mapped is only logged and skipped below.
                var allRes = _userBadgeRepository.GetAll();
                if (allRes.Failure)
                {
                    return ServiceResult<UserBadge[]>.IsFailure(allRes.FailureMessage);
                }
                var userBadges = new List<UserBadge>();
                foreach (var dataBadge in allRes.Payload)
                {
                    var getRes = Get(dataBadge);
                    if (getRes.Failure)
                    {
                        LoggingService.LogServiceResult(getRes, $"Error getting UserBadge (id: {dataBadge.Id})");
                        continue;
                    }
                    userBadges.Add(getRes.Payload);
                }
                // Grouping uses a tuple of type and brand id, and within a group the highest Level
                // wins. A tie on Level keeps the row that came first from the repository, because
                // OrderByDescending is stable. Example: rods for brand 3 at levels 4 and 6 plus a
                // bow for brand 3 at level 7 give two groups, so the result is rod 6 and bow 7,
                // sorted by Earned from newest to oldest.
                var orderedMax = userBadges.GroupBy(b => (b.Type, b.Brand.Id))
                    .Select(g => g.OrderByDescending(b => b.Level).First()).OrderByDescending(b => b.Earned);

                return ServiceResult<UserBadge[]>.IsSuccess(orderedMax.ToArray());
            }
            catch (Exception e)
            {
                var msg = $"{nameof(UserBadgeDataService)}.{nameof(GetAllMaxBadges)} | {e.Message}";
                LoggingService.LogException(e, msg);
                return ServiceResult<UserBadge[]>.IsFailure(msg);
            }
        }

        /// <summary>
        /// Gets all badges for the current user, includes userbadges the user hasn't earned yet, but where A) they have qualified for, B) they have exceeded.
        /// </summary>
        public ServiceResult<UserBadge[]> GetAllBadges()
        {
            try
            {
                var allRes = _userBadgeRepository.GetAll();
                if (allRes.Failure)
                {
                    return ServiceResult<UserBadge[]>.IsFailure(allRes.FailureMessage);
                }
                var userBadges = new List<UserBadge>();
                foreach (var dataBadge in allRes.Payload)
                {
                    var getRes = Get(dataBadge);
                    if (getRes.Failure)
                    {
                        LoggingService.LogServiceResult(getRes, $"Error getting UserBadge (id: {dataBadge.Id})");
                        continue;
                    }
                    userBadges.Add(getRes.Payload);
                }

                // No grouping is done here, so every mapped row is returned in repository order.
                return ServiceResult<UserBadge[]>.IsSuccess(userBadges.ToArray());
            }
            catch (Exception e)
            {
                var msg = $"{nameof(UserBadgeDataService)}.{nameof(GetAllBadges)} | {e.Message}";
                LoggingService.LogException(e, msg);
                return ServiceResult<UserBadge[]>.IsFailure(msg);
            }
        }

        /// <summary>
        /// Works the same as GetAllMaxBadges, including the grouping and ordering, but only over
        /// rows returned by GetAllForTrip for the given trip.
        /// </summary>
        public ServiceResult<UserBadge[]> GetAllBadgesForTrip(int tripId)
        {
            //NOTE: We can't just order by level, as a bow @7' is higher than a rod @6', but we want the rod.

            try
            {
                var allRes = _userBadgeRepository.GetAllForTrip(tripId);
                if (allRes.Failure)
                {
                    return ServiceResult<UserBadge[]>.IsFailure(allRes.FailureMessage);
                }
                var userBadges = new List<UserBadge>();
                foreach (var dataBadge in allRes.Payload)
                {
                    var getRes = Get(dataBadge);
                    if (getRes.Failure)
                    {
                        LoggingService.LogServiceResult(getRes, $"Error getting UserBadge (id: {dataBadge.Id})");
                        continue;
                    }
                    userBadges.Add(getRes.Payload);
                }
                var orderedMax = userBadges.GroupBy(b => (b.Type, b.Brand.Id))
                    .Select(g => g.OrderByDescending(b => b.Level).First()).OrderByDescending(b => b.Earned);

                return ServiceResult<UserBadge[]>.IsSuccess(orderedMax.ToArray());
            }
            catch (Exception e)
            {
                var msg = $"{nameof(UserBadgeDataService)}.{nameof(GetAllBadgesForTrip)} | {e.Message}";
                LoggingService.LogException(e, msg);
                return ServiceResult<UserBadge[]>.IsFailure(msg);
            }
        }


        /// <summary>
        /// The null check sits outside the try, so a null row throws instead of becoming a failed
        /// result. Inside the public readers, that exception reaches their own catch and fails the
        /// whole call.
        /// </summary>
        private ServiceResult<UserBadge> Get(LocalStorage.Models.UserBadge userBadge)
        {
            if (userBadge is null)
            {
                throw new ArgumentNullException(nameof(userBadge));
            }

            try
            {
                // A brand that cannot be loaded fails only this row's mapping.
                var brandRes = _brandRepository.Get(userBadge.BrandId);
                if (brandRes.Failure)
                {
                    return ServiceResult<UserBadge>.IsFailure(brandRes.FailureMessage);
                }
                var brand = brandRes.Payload.ToDomain();
                // Earned is parsed with the invariant culture to match how ToData writes it, and a
                // parse error is caught below as a failure. Type is cast straight from the stored
                // int.
                var ret = new UserBadge
                {
                    Brand = brand,
                    Id = userBadge.Id,
                    Earned = DateTimeOffset.Parse(userBadge.Earned, CultureInfo.InvariantCulture),
                    Level = userBadge.Level,
                    TripId = userBadge.TripId,
                    Type = (JalvoTro.Shared.Badges.BadgeType)userBadge.Type,
                    Seen = userBadge.Seen,
                };

                return ServiceResult<UserBadge>.IsSuccess(ret);
            }
            catch (Exception e)
            {
                var msg = $"Failed to Get.  {e.Message}";
                LoggingService.LogException(e, msg);
                return ServiceResult<UserBadge>.IsFailure(msg);
            }
        }




        /// <summary>
        /// The badge is inserted, read back through Get so its brand is resolved, and queued for
        /// upload.
        /// </summary>
        public ServiceResult<UserBadge> Create(UserBadge userBadge)
        {
            try
            {
                var data = ToData(userBadge);
                data.ShouldSync = true;
                var insert = _userBadgeRepository.Insert(data);

                if (insert.Failure) return ServiceResult<UserBadge>.IsFailure(insert.FailureMessage);

                // The caller's object gets the new id here, so it is changed even when a failure
                // is returned afterwards.
                userBadge.Id = insert.Payload;
                data.Id = insert.Payload;


                // If the brand lookup or mapping fails, the row is still queued but a failure is
                // returned to the caller.
                var createRes = Get(data);
                var ret = createRes.Payload;

                _uploader.Enqueue(typeof(UserBadge), data.Id);

                if (createRes.Failure) return ServiceResult<UserBadge>.IsFailure(createRes.FailureMessage);

                return ServiceResult<UserBadge>.IsSuccess(ret);
            }
            catch (Exception e)
            {
                var msg = $"Failed to Create. {e.Message}";
                LoggingService.LogException(e, msg);

                // This is the only catch in the class that passes the exception itself into the
                // failed result.
                return ServiceResult<UserBadge>.IsFailure(msg, e);
            }
        }


        /// <summary>
        /// The storage row gets no Id, Deleted or ShouldSync here. Create sets ShouldSync, and the
        /// insert supplies the id. LastUpdated is stored twice, once as an invariant-culture string
        /// and once as ticks.
        /// </summary>
        private LocalStorage.Models.UserBadge ToData(UserBadge userBadge)
        {
            var data =
                new LocalStorage.Models.UserBadge
                {
                    BrandId = userBadge.Brand.Id,
                    Earned = userBadge.Earned?.ToString(CultureInfo.InvariantCulture),
                    Level = userBadge.Level,
                    TripId = userBadge.TripId,
                    Type = (int) userBadge.Type,
                    LastUpdatedDto = userBadge.LastUpdated.ToString(CultureInfo.InvariantCulture),
                    LastUpdated = userBadge.LastUpdated.Ticks,
                    Seen = userBadge.Seen,
                };

            return data;
        }

        /// <summary>
        /// Soft-deletes every badge by stamping Deleted instead of removing rows, so the deletions
        /// can sync. If the read fails, it returns without logging anything.
        /// </summary>
        public void ClearUserBadges()
        {
            var allRes = _userBadgeRepository.GetAll();
            if (allRes.Failure)
            {
                return;
            }

            var all = allRes.Payload;
            // Rows that already carry a Deleted value are skipped, so running this twice does not
            // restamp or requeue them.
            foreach (var dbBadge in all.Where(b => b.Deleted == null))
            {
                // The time is taken once per row, so rows in one call can get slightly different
                // stamps.
                var dt = DateTimeOffset.Now;
                dbBadge.LastUpdated = dt.Ticks;
                dbBadge.LastUpdatedDto = dt.ToStringWithMs();
                dbBadge.Deleted = dt.Ticks;
                dbBadge.DeletedDto = dt.ToString(CultureInfo.InvariantCulture);

                dbBadge.ShouldSync = true;
                // A failed update is neither logged nor queued, and the loop moves on to the next
                // row.
                var updateRes = _userBadgeRepository.Update(dbBadge);
                if (updateRes.Success)
                {
                    _uploader.Enqueue(typeof(UserBadge), dbBadge.Id);
                }
            }
        }

        public void MarkAsSeen(IEnumerable<UserBadge> userBadges)
        {
            // A null or empty input returns before any storage access.
            if (userBadges is null || !userBadges.Any()) return;
            // One timestamp is shared by every row updated in this call.
            var now = DateTimeOffset.Now;
            var dateTimeStr = now.ToStringWithMs();
            var ms = now.Ticks;

            // Badges without an Id have never been stored, so they are dropped from the lookup.
            var ubIds = userBadges.Where(ub => ub.Id.HasValue).Select(ub => ub.Id.Value).ToArray();
            var dbBadgesRes = _userBadgeRepository.GetByIds(ubIds);
            if (dbBadgesRes.Failure)
            {
                // The failure is logged and nothing is marked.
                LoggingService.LogServiceResult(dbBadgesRes, "Failed to get UserBadges by IDs");
                return;
            }
            // Only rows the repository actually returns are marked. Ids it does not find are
            // ignored without logging.
            foreach (var dbUb in dbBadgesRes.Payload)
            {
                dbUb.Seen = true;
                dbUb.LastUpdated = ms;
                dbUb.LastUpdatedDto = dateTimeStr;
                dbUb.ShouldSync = true;
                var res = _userBadgeRepository.Update(dbUb);
                if (res.Success)
                {
                    _uploader.Enqueue(typeof(UserBadge), dbUb.Id);
                }
                else
                {
                    LoggingService.LogServiceResult(res, $"Failed to update UserBadge {dbUb.Id}");
                }
            }
        }
    }
}
