/*
 * Shared plumbing for the repositories. One static async lock serialises database access, and a
 * property opens a new read-write SQLite connection to a fixed file under the user data folder
 * each time it is read. Two helpers build a "Class.Method" label from the call stack and log
 * exceptions with it.
 */
using Nito.AsyncEx;
using SQLite;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace PelraRio.LocalStorage.Repository
{
    public class RepositoryBase
    {
        /// <summary>
        /// The threshold handed to each LoggingStopwatch.
        /// </summary>
        protected readonly TimeSpan _maxAllowedTime = TimeSpan.FromMilliseconds(50);

        public static readonly object SingletonLock = new object();

        /// <summary>
        /// Static, so a single lock covers every repository instance and subclass.
        /// </summary>
        protected static readonly AsyncLock AccessLock = new AsyncLock();

        /// <summary>
        /// Each read returns a new connection that the caller owns and must dispose, as the
        /// wrappers do with using. The trailing true is the sqlite-net storeDateTimeAsTicks
        /// argument.
        /// </summary>
        public static SQLiteConnection ZaldevanSQLiteConnection
        {
            get
            {
                lock (SingletonLock)
                {
                    var connection = new SQLiteConnection(DatabaseFilePath,
                        SQLiteOpenFlags.ReadWrite |
                        SQLiteOpenFlags.Create |
                        SQLiteOpenFlags.SharedCache, true);

                    // The SQLite build sqlite-net ships rejects double-quoted string literals,
                    // which the queries use for Guid server ids; they are allowed again here.
                    SQLitePCL.raw.sqlite3_db_config(connection.Handle, SQLitePCL.raw.SQLITE_DBCONFIG_DQS_DML, 1, out _);

                    return connection;
                }
            }
        }

        /// <summary>
        /// Creates the DB folder when it is missing, so the connection can open the file without
        /// any setup step.
        /// </summary>
        private static string DatabaseFolder
        {
            get
            {
                string libFolder = Path.Combine(FileManager.GetUserDataPath(), "DB");
                if (!Directory.Exists(libFolder))
                {
                    Directory.CreateDirectory(libFolder);
                }

                return libFolder;
            }
        }

        public static string DatabaseFilePath
        {
            get => Path.Combine(DatabaseFolder, "ZaldevanLocalDB.db3");
        }

        protected string HandleException(Exception ex)
        {
            var message = CallingClassAndMethodName() + " | " + ex.Message;
            LoggingService.LogException(ex, message);
            return message;
        }

        /// <summary>
        /// Starts with the immediate caller's name, then walks up to the first frame declared on a
        /// type with the runtime class's simple name. Example: CatchRepository.GetCatches calling
        /// Query yields "CatchRepository.GetCatches" instead of "CatchRepository.Query". With no
        /// match, the caller's name is kept.
        /// </summary>
        protected string CallingClassAndMethodName()
        {
            var stackTrace = new StackTrace();
            var methodName = stackTrace.GetFrame(1).GetMethod().Name;
            var className = GetType().Name;

            for (var i = 1; i < stackTrace.FrameCount; i++) // Start from 1 as 0 is _this_ method
            {
                var method = stackTrace.GetFrame(i).GetMethod();
                var type = method.DeclaringType;
                if (type == null) continue;
                if (type.Name == className)
                {
                    methodName = method.Name;
                    break;
                }
            }
            return className + "." + methodName;
        }
    }
}
