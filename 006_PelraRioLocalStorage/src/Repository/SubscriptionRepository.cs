/*
 * Reads and rewrites the first row of the Subscription table directly, without ServiceResult
 * wrappers, so exceptions reach the caller. Both methods take the shared access lock and open a
 * new connection for their work.
 */
using PelraRio.LocalStorage.Models;
using SQLite;

namespace PelraRio.LocalStorage.Repository
{
    public class SubscriptionRepository : RepositoryBase
    {
        public Subscription GetActiveSubscription()
        {
            using(var stopwatch = new LoggingStopwatch(CallingClassAndMethodName(), _maxAllowedTime))
            {
                using (AccessLock.Lock())
                {
                    using (var conn = ZaldevanSQLiteConnection)
                    {
                        using (stopwatch.WorkingTime)
                        {
                            // First throws when the table is empty, and nothing here catches that.
                            return conn.Table<Subscription>().First();
                        }
                    }
                }
            }
        }

        public void SaveSubscription(byte newSubscription, long? expirationDate)
        {
            using (var stopwatch = new LoggingStopwatch(CallingClassAndMethodName(), _maxAllowedTime))
            {
                using (AccessLock.Lock())
                {
                    using (var conn = ZaldevanSQLiteConnection)
                    {
                        using (stopwatch.WorkingTime)
                        {
                            // The row is loaded, changed and written back by primary key inside
                            // one lock, so no other lock-holding call can run between the read and
                            // the update.
                            var sub = conn.Table<Subscription>().First();
                            sub.SubscriptionLevel = newSubscription;
                            sub.ExpirationDate = expirationDate;
                            conn.Update(sub);
                        }
                    }
                }
            }
        }
    }
}
