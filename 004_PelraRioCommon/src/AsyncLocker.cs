/*
 * Provides a per-key async mutex. Callers with different keys proceed independently, and callers
 * with the same key wait in arrival order. A key is held while it has an entry in the dictionary,
 * and later callers park a completion source in that key's queue. Releasing the key hands it
 * straight to the next live waiter instead of freeing it. The inner AsyncLock guards the
 * dictionary only briefly and is never held while a caller waits for a key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Nito.AsyncEx;

namespace PelraRio.Common
{
    public class AsyncLocker<T>
    {
        private readonly AsyncLock _lock = new AsyncLock();
        private readonly Dictionary<T, Queue<TaskCompletionSource<bool>>> _queues = new Dictionary<T, Queue<TaskCompletionSource<bool>>>();

        public async Task LockAsync(T key, CancellationToken cancelToken = default)
        {
            var lockDisposer = await _lock.LockAsync(cancelToken);
            if (cancelToken.IsCancellationRequested)
            {
                lockDisposer.Dispose();
                cancelToken.ThrowIfCancellationRequested();
            }

            if (_queues.ContainsKey(key))
            {
                TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
                cancelToken.Register(() => tcs.TrySetCanceled());
                _queues[key].Enqueue(tcs);
                lockDisposer.Dispose();
                await tcs.Task;
            }
            else
            {
                _queues[key] = new Queue<TaskCompletionSource<bool>>();
                lockDisposer.Dispose();
            }
        }

        public async Task ReleaseAsync(T key)
        {
            using (await _lock.LockAsync())
            {
                // Precondition: the key must be held through a completed LockAsync, or this
                // indexer throws KeyNotFoundException.
                var myQueue = _queues[key];

                TaskCompletionSource<bool> nextTask = null;
                while (myQueue.Any())
                {
                    var poppedTask = myQueue.Dequeue();
                    // TrySetResult fails for a waiter already cancelled through its token, so that
                    // waiter is skipped and the next one in line is tried.
                    if (poppedTask.TrySetResult(true))
                    {
                        nextTask = poppedTask;
                        break;
                    }
                }

                if (nextTask == null)
                    _queues.Remove(key);
            }
        }
    }
}
