/*
 * Runs an async delegate to completion from synchronous code by starting it through a shared
 * thread-pool factory, unwrapping its inner task and blocking the caller until it ends.
 */
using System;
using System.Threading.Tasks;

namespace PelraRio.Common
{
    internal static class AsyncHelper
    {
        // Runs asynchronous tasks synchronously.
        // Best for windows where thread deadlock isn't an issue
        public static TResult RunSync<TResult>(Func<Task<TResult>> func)
        {
            return _myTaskFactory.StartNew<Task<TResult>>(func).Unwrap().GetAwaiter().GetResult();
        }

        //Best for windows where thread deadlock isn't an issue
        public static void RunSync(Func<Task> func)
        {
            _myTaskFactory.StartNew<Task>(func).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// The default scheduler makes the delegate's awaits resume on pool threads instead of the
        /// blocked caller's context, and GetResult rethrows the delegate's own exception.
        /// </summary>
        private static readonly TaskFactory _myTaskFactory = new TaskFactory(System.Threading.CancellationToken.None,
            TaskCreationOptions.None, TaskContinuationOptions.None, TaskScheduler.Default);
    }
}
