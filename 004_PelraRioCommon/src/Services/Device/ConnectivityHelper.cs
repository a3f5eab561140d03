using System;
using System.Threading;
using System.Threading.Tasks;
using PelraRio.Common.Services.Api;
using Nito.AsyncEx;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;

namespace PelraRio.Common.Services.Device
{
    /// <summary>
    /// Provides helper methods to manage connectivity to the internet.
    /// </summary>
    public static class ConnectivityHelper
    {
        /// <summary>
        /// Waits synchronously (on an async thread) until we have connectivity.
        /// </summary>
        /// <param name="pollingPeriod">The polling frequency.</param>
        /// <param name="cancelToken">Cancellation token to control aborting.</param>
        public static async Task WaitForConnectivity(TimeSpan pollingPeriod, CancellationToken cancelToken = default)
        {
            cancelToken.ThrowIfCancellationRequested();
            var connectivity = CrossConnectivity.Current;
            while (!connectivity.IsConnected)
            {
                // IsConnected is read again each pass; cancellation during the delay throws rather
                // than returning.
                await Task.Delay(pollingPeriod, cancelToken).ConfigureAwait(false);
            }
        }


        /// <summary>
        /// Waits asynchronously until we have connectivity.
        /// </summary>
        /// <param name="cancelToken">Cancellation token to control aborting.</param>
        public static async Task WaitForConnectivity(CancellationToken cancelToken = default)
        {
            cancelToken.ThrowIfCancellationRequested();
            var connectivity = CrossConnectivity.Current;
            var tcs = new TaskCompletionSource<bool>();

            var handler = new ConnectivityChangedEventHandler((sender, args) =>
            {
                if (args.IsConnected)
                {
                    // TrySetResult is used because several connected events may fire; only the
                    // first completes the task.
                    tcs.TrySetResult(true);
                }
            });

            connectivity.ConnectivityChanged += handler;
            try
            {
                if (!connectivity.IsConnected)
                {
                    // The handler is attached before this check so a change between the check and
                    // the await still completes the task; if already connected, no wait happens.
                    await tcs.Task.WaitAsync(cancelToken).ConfigureAwait(false);
                }
            }
            finally
            {
                // Always detached, including on cancellation, so the handler does not outlive this
                // wait.
                connectivity.ConnectivityChanged -= handler;
            }
        }

        /// <summary>
        /// Waits synchronously (on an async thread) until the API service is reachable.
        /// An exception during the wait will result in the wait continuing in the polling period.
        /// </summary>
        /// <param name="apiService">The API service</param>
        /// <param name="pollingPeriod">The polling frequency.</param>
        /// <param name="cancelToken">Cancellation token to control aborting.</param>
        public static async Task WaitForReachability(ApiService apiService, TimeSpan pollingPeriod, CancellationToken cancelToken = default)
        {
            cancelToken.ThrowIfCancellationRequested();
            // Waits for a connection event first, so no requests are sent while the device is
            // offline.
            await WaitForConnectivity(cancelToken).ConfigureAwait(false);

            while (true)
            {
                try
                {
                    var result = await apiService.GetMinimumVersion(MvvmCross.Mvx.IoCProvider.Resolve<IDeviceSpecific>().Platform, cancelToken).ConfigureAwait(false);
                    // An unsuccessful reply counts as unreachable; only a successful version
                    // request ends the loop.
                    if (result.Success)
                    {
                        break;
                    }

                    await Task.Delay(pollingPeriod, cancelToken).ConfigureAwait(false);
                }
                catch
                {
                    // A cancelled call lands here too, so cancellation is rethrown instead of
                    // being treated as a failure to retry.
                    cancelToken.ThrowIfCancellationRequested();
                    await Task.Delay(pollingPeriod, cancelToken).ConfigureAwait(false);
                }
            }
        }
    }
}
