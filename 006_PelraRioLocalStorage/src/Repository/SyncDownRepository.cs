/*
 * Gives Id-based reads for sync-down entity types by building raw SQL against T's table. The table
 * name comes from the SQLite Table attribute on T when present, or else from the type name, and it
 * is recomputed by reflection on each access.
 */
using System.Collections.Generic;
using System.Linq;

namespace PelraRio.LocalStorage.Repository
{
    public abstract class SyncDownRepository<T> : RepositoryBase<T>, ISyncDownRepository<T>
        where T : ISupportsSyncDown, new()
    {
        public string TableName
        {
            get
            {
                var tableNameArray = typeof(T).GetCustomAttributes(typeof(SQLite.TableAttribute), false);

                if (tableNameArray.Length > 0)
                {
                    var tableName = (SQLite.TableAttribute) tableNameArray[0];

                    return tableName.Name;
                }

                return typeof(T).Name;
            }
        }

        public ServiceResult<T> Get(int id)
        {
            // First throws when no row has this Id.
            return GetItem(db => db.Query<T>($"SELECT * from {TableName} WHERE Id = {id}").First());
        }

        public ServiceResult<T[]> Get(IReadOnlyCollection<int> ids)
        {
            // The ids are joined with commas, so {3, 7} gives WHERE Id in (3,7).
            return Query(db =>
                db.Query<T>($"SELECT * from {TableName} WHERE Id in ({string.Join(",", ids)})").SafeToArray());
        }
    }
}
