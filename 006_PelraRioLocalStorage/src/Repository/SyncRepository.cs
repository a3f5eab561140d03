/*
 * Gives sync entities reads both by their local integer Id and by a server id of type TServerId,
 * building raw SQL against T's table name. That name is taken from T's SQLite Table attribute or,
 * failing that, from the type name. GetByServerIds is virtual, so subclasses can replace the
 * lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelraRio.LocalStorage.Repository
{
    public abstract class SyncRepository<T, TServerId> : RepositoryBase<T>, ISyncRepository<T, TServerId>
        where T : ISupportsSync<TServerId>, new() where TServerId : struct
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
            return GetItem(db => db.Query<T>($"SELECT * from {TableName} WHERE Id = {id}").First());
        }

        /// <summary>
        /// These values are typed as TServerId but are matched against the local Id column.
        /// </summary>
        public ServiceResult<T[]> Get(IEnumerable<TServerId> ids)
        {
            return Query(db =>
                db.Query<T>($"SELECT * from {TableName} WHERE Id in ({string.Join(",", ids)})").SafeToArray());
        }

        public virtual ServiceResult<T[]> GetByServerIds(IReadOnlyCollection<TServerId> serverIds)
        {
            // Numeric server ids are joined unquoted, as in 4, 9.
            var ids = string.Join(", ", serverIds);

            if (typeof(TServerId) == typeof(Guid))
            {
                // Guid ids are each wrapped in double quotes, so the list is written as quoted
                // values rather than as bare text with dashes.
                ids = string.Join(", ", serverIds.Select(s => $"\"{s}\""));
            }

            // Rows without a ServerId are excluded.
            return Query(db => db.Query<T>($"SELECT * from {TableName} WHERE ServerId is not null and ServerId in ({ids})").ToArray());
        }
    }
}
