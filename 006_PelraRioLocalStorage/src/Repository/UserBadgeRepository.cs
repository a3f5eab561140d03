/*
 * Queries user badges, which are keyed locally by int and on the server by long. Rows flagged
 * ShouldSync are selected for syncing. Listing hides rows that have a Deleted value and can be
 * limited to one trip. GetByIds loads rows by local Id through raw SQL.
 */
using System.Collections.Generic;
using System.Linq;
using PelraRio.LocalStorage.Models;

namespace PelraRio.LocalStorage.Repository
{
    public class UserBadgeRepository : SyncRepository<UserBadge, long>
    {
        public ServiceResult<UserBadge[]> GetUserBadgesToSync()
            => Query(db => db.Table<UserBadge>().Where(b => b.ShouldSync).SafeToArray());
        
        public ServiceResult<UserBadge[]> GetAll()
            => Query(db => db.Table<UserBadge>().Where(b => b.Deleted == null).SafeToArray());
        
        public ServiceResult<UserBadge[]> GetAllForTrip(int tripId)
            => Query(db => db.Table<UserBadge>().Where(b => b.Deleted == null && b.TripId == tripId).SafeToArray());

        public ServiceResult<UserBadge[]> GetByIds(IEnumerable<int> ids)
        {
            // The UserBadges table is named directly here instead of through the inherited
            // TableName.
            return Query(db => 
                db.Query<UserBadge>("SELECT * FROM UserBadges WHERE Id IN (" + string.Join(",", ids) + ")")
                    .SafeToArray());
        }
    }
}
