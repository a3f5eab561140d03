/*
 * Generic repository contracts in which every operation returns a ServiceResult. A base set of
 * insert, update, delete and query calls is extended by variants for sync-down rows and for fully
 * synced rows.
 */
using System.Collections.Generic;
using SQLite;
using JalvoTro.Shared;

namespace PelraRio.LocalStorage.Repository
{
    public interface IRepositoryBase<T>
    {
        ServiceResult Delete(T item);
        ServiceResult Insert(IEnumerable<T> items);
        ServiceResult<int> Insert(T item);
        /// <summary>
        /// Query, Count and Check receive a callback that runs against the SQLiteConnection.
        /// Callers write their own query while still getting a ServiceResult back.
        /// </summary>
        ServiceResult<T[]> Query(System.Func<SQLiteConnection, T[]> func);
        ServiceResult Update(T item);
        ServiceResult UpdateAll(T[] items);
        ServiceResult<int> Count(System.Func<SQLiteConnection, int> func);
        ServiceResult<bool> Check(System.Func<SQLiteConnection, bool> func);
    }

    public interface ISyncDownRepository<T> : IRepositoryBase<T>
        where T : ISupportsSyncDown
    {
        ServiceResult<T> Get(int id);
        ServiceResult<T[]> Get(IReadOnlyCollection<int> ids);
    }
    
    /// <summary>
    /// This repeats the struct constraint that ISupportsSync places on TServerId. GetByServerIds
    /// looks rows up by server id rather than by local id.
    /// </summary>
    public interface ISyncRepository<T, TServerId> : IRepositoryBase<T>
        where T : ISupportsSync<TServerId>
        where TServerId : struct
    {
        ServiceResult<T> Get(int id);
        ServiceResult<T[]> GetByServerIds(IReadOnlyCollection<TServerId> allServerIds);
    }
}
