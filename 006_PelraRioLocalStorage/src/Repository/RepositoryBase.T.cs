/*
 * Runs each SQLite operation for an entity type in the same envelope: a LoggingStopwatch labelled
 * with the calling repository method, the shared static access lock, a newly opened connection,
 * and a catch that logs and returns a failure ServiceResult. The query methods differ only in the
 * type they hand back, while GetItem also treats null as failure. Subclasses pass lambdas that
 * receive the open connection, which is disposed as soon as the lambda returns. Enumerable Insert
 * and Delete work in chunks of 100, each under its own lock.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelraRio.LocalStorage.Repository
{
    public class RepositoryBase<T> : RepositoryBase, IRepositoryBase<T>
    {
        /// <summary>
        /// Same envelope as Query but for any result type, so a subclass can return shapes other
        /// than T[], such as a waypoint list. The lambda must materialise its result, because a
        /// lazy sequence read after return would meet a disposed connection.
        /// </summary>
        protected ServiceResult<U> GenericQuery<U>(Func<SQLiteConnection, U> func)
        {
            // The stopwatch spans the lock wait, the connection open and the call, while the inner
            // WorkingTime scope wraps only the lambda.
            using (var stopwatch = new LoggingStopwatch($"Repo Speed | {CallingClassAndMethodName()}", _maxAllowedTime))
            {
                try
                {
                    // Lock() blocks synchronously until the static AccessLock is free, so only one
                    // operation holding it, from any repository class, touches the database at a
                    // time.
                    using (AccessLock.Lock())
                    {
                        // Each call opens its own connection; the nested usings dispose it before
                        // the lock is released.
                        using (var connection = ZaldevanSQLiteConnection)
                        {
                            using (stopwatch.WorkingTime)
                            {
                                var result = func(connection);
                                return ServiceResult<U>.IsSuccess(result);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // HandleException logs the exception and returns "Class.Method | message",
                    // which becomes the failure text.
                    return ServiceResult<U>.IsFailure(HandleException(e));
                }
            }
        }

        /// <summary>
        /// Whatever array the lambda returns, including an empty array or null, is reported as
        /// success.
        /// </summary>
        public virtual ServiceResult<T[]> Query(Func<SQLiteConnection, T[]> func)
        {
            using (var stopwatch = new LoggingStopwatch($"Repo Speed | {CallingClassAndMethodName()}", _maxAllowedTime))
            {
                try
                {
                    using (AccessLock.Lock())
                    {
                        using (var connection = ZaldevanSQLiteConnection)
                        {
                            using (stopwatch.WorkingTime)
                            {
                                var result = func(connection);
                                return ServiceResult<T[]>.IsSuccess(result);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    return ServiceResult<T[]>.IsFailure(HandleException(e));
                }
            }
        }

        /// <summary>
        /// Same envelope, for lambdas that return arrays of long ids.
        /// </summary>
        public ServiceResult<long[]> QueryForIds(Func<SQLiteConnection, long[]> func)
        {
            using (var stopwatch = new LoggingStopwatch($"Repo Speed | {CallingClassAndMethodName()}", _maxAllowedTime))
            {
                try
                {
                    using (AccessLock.Lock())
                    {
                        using (var connection = ZaldevanSQLiteConnection)
                        {
                            using (stopwatch.WorkingTime)
                            {
                                var result = func(connection);
                                return ServiceResult<long[]>.IsSuccess(result);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    return ServiceResult<long[]>.IsFailure(HandleException(e));
                }
            }
        }

        /// <summary>
        /// Same envelope, for yes/no checks.
        /// </summary>
        public ServiceResult<bool> Check(Func<SQLiteConnection, bool> func)
        {
            using (var stopwatch = new LoggingStopwatch($"Repo Speed | {CallingClassAndMethodName()}", _maxAllowedTime))
            {
                try
                {
                    using (AccessLock.Lock())
                    {
                        using (var connection = ZaldevanSQLiteConnection)
                        {
                            using (stopwatch.WorkingTime)
                            {
                                bool result = func(connection);
                                return ServiceResult<bool>.IsSuccess(result);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    return ServiceResult<bool>.IsFailure(HandleException(e));
                }
            }
        }

        /// <summary>
        /// Same envelope, for scalar counts such as ExecuteScalar&lt;int&gt;.
        /// </summary>
        public ServiceResult<int> Count(Func<SQLiteConnection, int> func)
        {
            using (var stopwatch = new LoggingStopwatch($"Repo Speed | {CallingClassAndMethodName()}", _maxAllowedTime))
            {
                try
                {
                    using (AccessLock.Lock())
                    {
                        using (var connection = ZaldevanSQLiteConnection)
                        {
                            using (stopwatch.WorkingTime)
                            {
                                var result = func(connection);

                                return ServiceResult<int>.IsSuccess(result);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    return ServiceResult<int>.IsFailure(HandleException(e));
                }
            }
        }

        /// <summary>
        /// A null from the lambda becomes the failure "No item found". An exception, such as First
        /// finding no row, becomes a failure with the logged message instead.
        /// </summary>
        protected virtual ServiceResult<T> GetItem(Func<SQLiteConnection, T> func)
        {
            using (var stopwatch = new LoggingStopwatch($"Repo Speed | {CallingClassAndMethodName()}", _maxAllowedTime))
            {
                try
                {
                    using (AccessLock.Lock())
                    {
                        using (var connection = ZaldevanSQLiteConnection)
                        {
                            using (stopwatch.WorkingTime)
                            {
                                var item = func(connection);

                                if (item == null)
                                {
                                    return ServiceResult<T>.IsFailure("No item found");
                                }

                                return ServiceResult<T>.IsSuccess(item);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    return ServiceResult<T>.IsFailure(HandleException(e));
                }
            }
        }

        /// <summary>
        /// Reports the lambda's value as success even when it is null, so callers must check the
        /// payload themselves.
        /// </summary>
        protected virtual ServiceResult<T> GetItemEmptyOk(Func<SQLiteConnection, T> func)
        {
            using (var stopwatch = new LoggingStopwatch($"Repo Speed | {CallingClassAndMethodName()}", _maxAllowedTime))
            {
                try
                {
                    using (AccessLock.Lock())
                    {
                        using (var connection = ZaldevanSQLiteConnection)
                        {
                            using (stopwatch.WorkingTime)
                            {
                                var item = func(connection);

                                return ServiceResult<T>.IsSuccess(item);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    return ServiceResult<T>.IsFailure(HandleException(e));
                }
            }
        }

        /// <summary>
        /// sqlite-net updates the row by its primary key; success is built only after the lock and
        /// connection are released.
        /// </summary>
        public virtual ServiceResult Update(T item)
        {
            using (var stopwatch = new LoggingStopwatch($"Repo Speed | {CallingClassAndMethodName()}", _maxAllowedTime))
            {
                try
                {
                    using (AccessLock.Lock())
                    {
                        using (var connection = ZaldevanSQLiteConnection)
                        {
                            using (stopwatch.WorkingTime)
                            {
                                connection.Update(item);
                            }
                        }
                    }

                    return ServiceResult.IsSuccess();
                }
                catch (Exception e)
                {
                    return ServiceResult<T>.IsFailure(HandleException(e));
                }
            }
        }

        /// <summary>
        /// Sends the whole array to UpdateAll in one call under a single lock, whereas the
        /// enumerable Insert and Delete split their input into chunks.
        /// </summary>
        public virtual ServiceResult UpdateAll(T[] items)
        {
            using (var stopwatch = new LoggingStopwatch($"Repo Speed | {CallingClassAndMethodName()}", _maxAllowedTime))
            {
                try
                {
                    using (AccessLock.Lock())
                    {
                        using (var connection = ZaldevanSQLiteConnection)
                        {
                            using (stopwatch.WorkingTime)
                            {
                                connection.UpdateAll(items);
                            }
                        }
                    }

                    return ServiceResult.IsSuccess();
                }
                catch (Exception e)
                {
                    return ServiceResult<T>.IsFailure(HandleException(e));
                }
            }
        }

        /// <summary>
        /// Deletes the row matching the item's primary key.
        /// </summary>
        public virtual ServiceResult Delete(T item)
        {
            using (var stopwatch = new LoggingStopwatch($"Repo Speed | {CallingClassAndMethodName()}", _maxAllowedTime))
            {
                try
                {
                    using (AccessLock.Lock())
                    {
                        using (var connection = ZaldevanSQLiteConnection)
                        {
                            using (stopwatch.WorkingTime)
                            {
                                connection.Delete(item);
                            }
                        }
                    }

                    return ServiceResult.IsSuccess();
                }
                catch (Exception e)
                {
                    return ServiceResult<T>.IsFailure(HandleException(e));
                }
            }
        }

        /// <summary>
        /// Deletes in chunks of 100, taking the lock and opening a new connection for each chunk,
        /// so other operations can run between chunks. Example: 250 items give chunks of 100, 100
        /// and 50 and three connections. If a chunk throws, earlier chunks stay deleted and the
        /// result is failure.
        /// </summary>
        public virtual ServiceResult Delete(IEnumerable<T> items)
        {
            using (var stopwatch = new LoggingStopwatch($"Repo Speed | {CallingClassAndMethodName()}", _maxAllowedTime))
            {
                try
                {
                    // Materialising once keeps Any, Take and Skip below from re-running a deferred
                    // query on every pass.
                    items = items.SafeToArray();
                    if (items.Any())
                    {
                        while (items.Any())
                        {
                            using (AccessLock.Lock())
                            {
                                using (var connection = ZaldevanSQLiteConnection)
                                {
                                    using (stopwatch.WorkingTime)
                                    {
                                        // Items are deleted one at a time, and no explicit
                                        // transaction wraps the chunk.
                                        foreach (var item in items.Take(100))
                                        {
                                            connection.Delete(item);
                                        }
                                        // Replacing the sequence with its remainder shrinks it, so
                                        // the while loop ends once it is empty.
                                        items = items.Skip(100).ToArray();
                                    }
                                }
                            }
                        }

                    }
                    return ServiceResult.IsSuccess();
                }
                catch (Exception e)
                {
                    return ServiceResult<T>.IsFailure(HandleException(e));
                }
            }
        }

        /// <summary>
        /// Inserts in chunks of 100, each with its own lock, connection and InsertAll transaction,
        /// so a failing chunk rolls back only itself. Example: 230 items go in as 100, 100 and 30.
        /// </summary>
        public virtual ServiceResult Insert(IEnumerable<T> items)
        {
            using (var stopwatch = new LoggingStopwatch($"Repo Speed | {CallingClassAndMethodName()}", _maxAllowedTime))
            {
                try
                {

                    items = items.SafeToArray();
                    if (items.Any())
                    {
                        while (items.Any())
                        {
                            using (AccessLock.Lock())
                            {
                                using (var connection = ZaldevanSQLiteConnection)
                                {
                                    using (stopwatch.WorkingTime)
                                    {
                                        // Setting runInTransaction makes the 100 inserts commit
                                        // together.
                                        connection.InsertAll(items.Take(100), runInTransaction: true);
                                        items = items.Skip(100).ToArray();
                                    }
                                }
                            }
                        }

                    }
                    return ServiceResult.IsSuccess();
                }
                catch (Exception e)
                {
                    return ServiceResult<T>.IsFailure(HandleException(e));
                }
            }
        }

        /// <summary>
        /// Returns the rowid SQLite assigned to the new row as the payload.
        /// </summary>
        public virtual ServiceResult<int> Insert(T item)
        {
            using (var stopwatch = new LoggingStopwatch($"Repo Speed | {CallingClassAndMethodName()}", _maxAllowedTime))
            {
                try
                {
                    var rowid = 0;
                    using (AccessLock.Lock())
                    {
                        using (var connection = ZaldevanSQLiteConnection)
                        {
                            using (stopwatch.WorkingTime)
                            {
                                connection.Insert(item);
                                // last_insert_rowid is scoped to the connection, so it has to be
                                // read here, before this connection is disposed.
                                rowid = connection.ExecuteScalar<int>("select last_insert_rowid()");
                            }
                        }
                    }
                    return ServiceResult<int>.IsSuccess(rowid);
                }
                catch (Exception e)
                {
                    return ServiceResult<int>.IsFailure(HandleException(e));
                }
            }
        }
    }
}
