/*
 * Reads UserRig rows on top of the sync repository base. Lookups by Id or ServerId use First and
 * include deleted rigs. The rod, reel and line methods return only the ids of live rigs using the
 * given parts. For empty input they return an empty array without querying, and a failed query
 * becomes a failure with a null payload.
 */
using System;
using System.Linq;
using PelraRio.LocalStorage.Models.UserGear;

namespace PelraRio.LocalStorage.Repository.Gear.UserGear
{
    public class UserRigRepository : SyncRepository<UserRig, long>
    {
        /// <summary>
        /// All rigs flagged for sync, whether deleted or not.
        /// </summary>
        public ServiceResult<UserRig[]> GetItemsToSync()
        {
            return Query((db) =>
            {
                return db.Table<UserRig>().Where(t => t.ShouldSync).ToArray();
            });
        }

        /// <summary>
        /// id is long while Id is int, so the comparison widens Id and an id beyond int range
        /// matches nothing.
        /// </summary>
        public ServiceResult<UserRig> GetById(long id)
        {
            return GetItem((db) => db.Table<UserRig>().First((r) => r.Id == id));
        }

        public ServiceResult<UserRig[]> GetAll()
        {
            return Query((db) => db.Table<UserRig>().Where(r => r.Deleted == null).ToArray());
        }

        public ServiceResult<UserRig> GetByServerId(long serverId)
        {
            return GetItem((db) => db.Table<UserRig>().First((r) => r.ServerId == serverId));
        }

        /// <summary>
        /// Returns null when no rig uses the rod. Deleted rigs are not excluded, and with several
        /// matches no ORDER BY fixes which one comes back.
        /// </summary>
        public ServiceResult<UserRig> GetByUserRodId(long userRodId)
        {
            return GetItemEmptyOk((db) => db.Table<UserRig>().FirstOrDefault((r) => r.UserRodId == userRodId));
        }

        /// <summary>
        /// A null array throws at Any before any query runs. Rods {4,9} give "UserRodId IN (4,9)".
        /// The query selects only Id, so each mapped UserRig carries just Id, which is then widened
        /// to long.
        /// </summary>
        public ServiceResult<long[]> GetIdsForUserRodIds(long[] userRodIds)
        {
            if (!userRodIds.Any()) return ServiceResult<long[]>.IsSuccess(new long[] { });

            var userRigIds = Query((db) => db.Query<UserRig>($"SELECT Id FROM UserRigs WHERE UserRodId IN ({String.Join(",", userRodIds)}) AND Deleted is null").ToArray());
            if (userRigIds.Failure) return ServiceResult<long[]>.IsFailure(userRigIds.FailureMessage, null);

            return ServiceResult<long[]>.IsSuccess(userRigIds.Payload.Select(i => (long)i.Id).ToArray());
        }

        /// <summary>
        /// Same steps as GetIdsForUserRodIds, matched on UserReelId.
        /// </summary>
        public ServiceResult<long[]> GetIdsForUserReelIds(long[] userReelIds)
        {
            if (!userReelIds.Any()) return ServiceResult<long[]>.IsSuccess(new long[] { });

            var userRigIds = Query((db) => db.Query<UserRig>($"SELECT Id FROM UserRigs WHERE UserReelId IN ({String.Join(",", userReelIds)}) AND Deleted is null").ToArray());
            if (userRigIds.Failure) return ServiceResult<long[]>.IsFailure(userRigIds.FailureMessage, null);

            return ServiceResult<long[]>.IsSuccess(userRigIds.Payload.Select(i => (long)i.Id).ToArray());
        }

        /// <summary>
        /// Same steps as GetIdsForUserRodIds, matched on UserLineId.
        /// </summary>
        public ServiceResult<long[]> GetIdsForUserLineIds(long[] userLineIds)
        {
            if (!userLineIds.Any()) return ServiceResult<long[]>.IsSuccess(new long[] { });

            var userRigIds = Query((db) => db.Query<UserRig>($"SELECT Id FROM UserRigs WHERE UserLineId IN ({String.Join(",", userLineIds)}) AND Deleted is null").ToArray());
            if (userRigIds.Failure) return ServiceResult<long[]>.IsFailure(userRigIds.FailureMessage, null);

            return ServiceResult<long[]>.IsSuccess(userRigIds.Payload.Select(i => (long)i.Id).ToArray());
        }
    }
}
