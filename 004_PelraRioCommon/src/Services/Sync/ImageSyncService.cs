/*
 * Keeps local media files in step with the server by queuing expected files and then downloading
 * or uploading them in the background. Reset builds the download and upload queues, using local
 * repositories, the server's list of user media and popular gear. It then starts three
 * long-running loops, one per queue. Each queue has a SemaphoreSlim released once per enqueued
 * item, so a loop wakes once per item, waits for connectivity and transfers the item. Failed items
 * go into bags that keep them from being queued again until the next Reset replaces them. Start,
 * Stop, Reset and Pulse share one CancellationTokenSource and a running flag, and a SyncMessage is
 * published after queue changes and transfers.
 */
#nullable enable
using JalvoTro.Shared.Enums;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.Services;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Services.Device;
using PelraRio.Common.Services.Sync;
using PelraRio.Common.ServiceDefinition;
using PelraRio.LocalStorage.Repository;
using PelraRio.LocalStorage.Repository.Gear;
using PelraRio.LocalStorage.Repository.Gear.UserGear;
using PelraRio.LocalStorage.Repository.Trips;
using MoreLinq;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Nito.AsyncEx;
using Plugin.Connectivity;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PelraRio.Common.Services.Sync
{
    public class ImageSyncService
    {
        private readonly ApiService _apiService;
        private readonly IMvxMessenger _messenger;
        private readonly TripRepository _tripRepository;
        private readonly WaypointRepository _waypointRepository;
        private readonly UserGearRepository _userGearRepository;
        private readonly GearFamilyRepository _gearFamilyRepository;

        /// <summary>
        /// The selection methods check the download-failure bags, so a file that failed to download
        /// is not queued again until ClearQueues replaces these bags during the next Reset.
        /// </summary>
        private ConcurrentBag<MediaDescriptor> _failedUserMediaFileDownloads = new ConcurrentBag<MediaDescriptor>();
        private ConcurrentBag<string> _failedUserMediaFileUploads = new ConcurrentBag<string>();
        private ConcurrentBag<string> _failedAnglrMediaFileDownloads = new ConcurrentBag<string>();

        private ConcurrentQueue<MediaDescriptor> _queuedUserMediaToDownload = new ConcurrentQueue<MediaDescriptor>();
        /// <summary>
        /// Each Enqueue on the paired queue is followed by one Release, so the count matches the
        /// items queued and the loop's WaitAsync returns once per item.
        /// </summary>
        private SemaphoreSlim _userMediaToDownloadCount = new SemaphoreSlim(0);

        private ConcurrentQueue<string> _queuedAnglrMediaToDownload = new ConcurrentQueue<string>();
        private SemaphoreSlim _anglrMediaToDownloadCount = new SemaphoreSlim(0);

        private ConcurrentQueue<string> _queuedUserMediaToUpload = new ConcurrentQueue<string>();
        private SemaphoreSlim _userMediaToUploadCount = new SemaphoreSlim(0);

        /// <summary>
        /// Holds the server's user media filenames from the last Reset. It is null when the list
        /// was not fetched or the request failed, and then uploads are not filtered or skipped
        /// against it.
        /// </summary>
        private ConcurrentBag<string>? _serverUserMedia;
        /// <summary>
        /// Set only when a Reset reaches the point of starting the loops; while it is null, Pulse
        /// never resets.
        /// </summary>
        private DateTimeOffset? _lastReset;
        /// <summary>
        /// Token source shared by the three loops of the current run; Stop cancels it and Reset
        /// replaces it.
        /// </summary>
        private CancellationTokenSource? _canceller;
        private Task? _userUploadTask;
        private Task? _userDownloadTask;
        private Task? _anglrDownloadTask;
        /// <summary>
        /// Set to true only after Reset has started all three loops; Start does nothing while it is
        /// true.
        /// </summary>
        private bool _running;

        private static ImageSyncService? _instance;

        /// <summary>
        /// Resolves every dependency from the MvvmCross IoC provider and throws if any is null. The
        /// static _instance is set here and never cleared, so any second construction throws
        /// InitializationException.
        /// </summary>
        public ImageSyncService()
        {
            if (_instance != null)
                throw new InitializationException("Singleton on ImageSyncService has been violated!");

            _instance = this;
            _gearFamilyRepository = Mvx.IoCProvider.Resolve<GearFamilyRepository>()
                ?? throw new ArgumentNullException("GearFamilyRepository");
            _apiService = Mvx.IoCProvider.Resolve<ApiService>() ?? throw new ArgumentNullException("ApiService");
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>() ?? throw new ArgumentNullException("IMvxMessenger");
            _waypointRepository = Mvx.IoCProvider.Resolve<WaypointRepository>()
                ?? throw new ArgumentNullException("WaypointRepository");
            _tripRepository = Mvx.IoCProvider.Resolve<TripRepository>()
                ?? throw new ArgumentNullException("TripRepository");
            _userGearRepository = Mvx.IoCProvider.Resolve<UserGearRepository>()
                ?? throw new ArgumentNullException("UserGearRepository");
        }

        /// <summary>
        /// Has no effect while loops are running; otherwise it runs a full Reset.
        /// </summary>
        public Task Start()
        {
            if (_running)
                return Task.CompletedTask;

            return Reset();
        }

        /// <summary>
        /// Cancelling the token makes each loop's pending WaitAsync throw
        /// OperationCanceledException, which the loop treats as a normal exit. The tasks are
        /// awaited only when all three exist, so before the first Reset this just cancels and
        /// clears the flag.
        /// </summary>
        public async Task Stop()
        {
            _canceller?.Cancel();
            _running = false;
            if (_userUploadTask != null && _userDownloadTask != null && _anglrDownloadTask != null)
            {
                // Captured before awaiting, so the check below can tell whether the fields still
                // hold these same loops.
                var userUploadTask = _userUploadTask;
                await Task.WhenAll(new Task[]
                {
                    _userUploadTask, _userDownloadTask, _anglrDownloadTask
                }).ConfigureAwait(false);

                // A Start during the wait has set new loops; those are left for the next Stop.
                if (_userUploadTask == userUploadTask)
                {
                    _userUploadTask = null;
                    _userDownloadTask = null;
                    _anglrDownloadTask = null;
                }
            }
        }

        /// <summary>
        /// Reset always follows the same order: stop the old loops, create a new token, clear the
        /// queues, wait for connectivity, fetch server lists, queue the expected files, and finally
        /// start the loops. Queuing happens before the loops start, so the semaphore counts are
        /// already set when they first wait.
        /// </summary>
        private async Task Reset()
        {
            if (_running)
                await Stop().ConfigureAwait(false);

            _canceller = new CancellationTokenSource();

            //clear out queues
            ClearQueues();

            try
            {
                // If Stop cancels this token during the wait, Reset returns without starting any
                // loops, and _running and _lastReset stay unchanged.
                await ConnectivityHelper.WaitForConnectivity(_canceller.Token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                return;
            }

            // When not connected, _serverUserMedia stays null from ClearQueues, so the upload
            // selection below does not exclude files the server may already have.
            if (CrossConnectivity.Current.IsConnected)
            {
                //download popular gear expectations
                ApiServiceResult<int[]> popularGearResponse = await _apiService.GetTopPerformingGear();
                if(popularGearResponse.Success)
                {
                    // The payload of popular gear IDs is mapped to media names by the repository,
                    // and those names are queued for download like any other files of this kind.
                    AddExpectedAnglrMediaFiles(_gearFamilyRepository.GetZaldevanMediaNames(popularGearResponse.Payload));
                }

                //first get the list of media files the server has
                ApiServiceResult<string[]> serverUserMediaResult = await _apiService.GetAllUserMediaFiles().ConfigureAwait(false);
                if (serverUserMediaResult.Success)
                {
                    _serverUserMedia = new ConcurrentBag<string>(serverUserMediaResult.Payload.ToList());
                }
                else
                {
                    _serverUserMedia = null;
                }
            }

            //then download or upload expected files
            AddExpectedUserMediaFile(_waypointRepository.GetMediaNames());
            AddExpectedUserMediaFile(_tripRepository.GetOwnedMediaNames());
            AddExpectedUserMediaFile(_userGearRepository.GetOwnedMediaNames());
            AddExpectedAnglrMediaFiles(_userGearRepository.GetUsedAnglrMediaNames());

            _lastReset = DateTimeOffset.Now;
            // StartNew with an async lambda yields Task<Task>, and Unwrap gives a task that ends
            // only when the loop itself ends, which is what Stop awaits.
            _userUploadTask = Task.Factory.StartNew(() => UserMediaUploadTask(_canceller.Token), TaskCreationOptions.LongRunning).Unwrap();
            _userDownloadTask = Task.Factory.StartNew(() => UserMediaDownloadTask(_canceller.Token), TaskCreationOptions.LongRunning).Unwrap();
            _anglrDownloadTask = Task.Factory.StartNew(() => AnglrMediaDownloadTask(_canceller.Token), TaskCreationOptions.LongRunning).Unwrap();
            _running = true;
        }

        /// <summary>
        /// Queues and semaphores are created anew at zero, so each semaphore count again equals its
        /// queue's length; _serverUserMedia is reset to null until Reset refetches it.
        /// </summary>
        private void ClearQueues()
        {
            _queuedUserMediaToDownload = new ConcurrentQueue<MediaDescriptor>();
            _userMediaToDownloadCount = new SemaphoreSlim(0);
            _queuedAnglrMediaToDownload = new ConcurrentQueue<string>();
            _anglrMediaToDownloadCount = new SemaphoreSlim(0);
            _queuedUserMediaToUpload = new ConcurrentQueue<string>();
            _userMediaToUploadCount = new SemaphoreSlim(0);
            _failedUserMediaFileDownloads = new ConcurrentBag<MediaDescriptor>();
            _failedUserMediaFileUploads = new ConcurrentBag<string>();
            _failedAnglrMediaFileDownloads = new ConcurrentBag<string>();
            _serverUserMedia = null;
        }

        /// <summary>
        /// Resets only when more than one hour has passed since the last Reset: 61 minutes after it
        /// triggers a Reset, 59 minutes returns a completed task.
        /// </summary>
        public Task Pulse()
        {
            if (_lastReset.HasValue && (DateTimeOffset.Now - _lastReset.Value) > TimeSpan.FromHours(1.0))
            {
                return Reset();
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// These counts read the current queue and bag objects, so they drop to zero when
        /// ClearQueues replaces them.
        /// </summary>
        public int UserMediaScheduledToDownload => _queuedUserMediaToDownload.Count();
        public int AnglrMediaScheduledToDownload => _queuedAnglrMediaToDownload.Count();
        public int UserMediaScheduledToUpload => _queuedUserMediaToUpload.Count();
        public int FailedToDownloadUserMedia => _failedUserMediaFileDownloads.Count();
        public int FailedToUploadUserMedia => _failedUserMediaFileUploads.Count();
        public int FailedToDownloadAnglrMedia => _failedAnglrMediaFileDownloads.Count();

        /// <summary>
        /// Plain filenames are treated as the logged-in user's own media: each is wrapped with the
        /// current user ID as owner. A failed result queues nothing.
        /// </summary>
        private void AddExpectedUserMediaFile(ServiceResult<string[]> result)
        {
            if (result.Success)
            {
                AddExpectedUserMediaFiles(
                    result.Payload.Select(f => new MediaDescriptor(Guid.Parse(LoginManager.UserId), f)));
            }
        }
        /// <summary>
        /// Descriptors already carry their owner and are passed on unchanged; a failed result is
        /// ignored.
        /// </summary>
        private void AddExpectedUserMediaFile(ServiceResult<MediaDescriptor[]> result)
        {
            if (result.Success)
            {
                AddExpectedUserMediaFiles(result.Payload);
            }
        }

        /// <summary>
        /// Blank names are ignored; any other name is treated as the current user's own file.
        /// </summary>
        public void AddExpectedUserMediaFile(string filename)
        {
            if (string.IsNullOrWhiteSpace(filename))
                return;

            AddExpectedUserMediaFile(new MediaDescriptor(Guid.Parse(LoginManager.UserId), filename));
        }

        public void AddExpectedUserMediaFile(MediaDescriptor mediaDescriptor)
        {
            if (mediaDescriptor == null || string.IsNullOrWhiteSpace(mediaDescriptor.Filename))
                return;

            AddExpectedUserMediaFiles(new[] { mediaDescriptor });
        }

        /// <summary>
        /// Splits descriptors into downloads (missing locally) and uploads (the rest, if owned,
        /// present locally and not on the server). For example, A missing locally goes to the
        /// download queue, while B, owned and local but absent from the server list, goes to the
        /// upload queue. Only new downloads publish a SyncMessage.
        /// </summary>
        public void AddExpectedUserMediaFiles(IEnumerable<MediaDescriptor> mediaDescriptors)
        {
            // The download selection is a materialized list, so Except and the later loops all see
            // the same fixed set.
            IEnumerable<MediaDescriptor> userFilesToDownload = SelectUserFilesToDownload(mediaDescriptors);
            //everything leftover is a local file to upload
            IEnumerable<string> userFilesToUpload = SelectUserFilesToUpload(mediaDescriptors.Except(userFilesToDownload));

            if (userFilesToDownload.Any())
            {
                foreach (MediaDescriptor expectedFile in userFilesToDownload)
                {
                    _queuedUserMediaToDownload.Enqueue(expectedFile);
                    // One Release per enqueued file wakes the download loop once for that file.
                    _userMediaToDownloadCount.Release();
                }
                _messenger.Publish(new SyncMessage(this, true));
            }
            if (userFilesToUpload.Any())
            {
                foreach (string file in userFilesToUpload)
                {
                    _queuedUserMediaToUpload.Enqueue(file);
                    _userMediaToUploadCount.Release();
                }
            }
        }

        /// <summary>
        /// Files of this kind are only ever downloaded, never uploaded; a failed result queues
        /// nothing.
        /// </summary>
        public void AddExpectedAnglrMediaFiles(ServiceResult<string[]> result)
        {
            if(result.Failure)
                return;

            IEnumerable<string> anglrFilesToDownload = SelectAnglrFilesToDownload(result.Payload);
            if (anglrFilesToDownload.Any())
            {
                foreach (string expectedFile in anglrFilesToDownload)
                {
                    _queuedAnglrMediaToDownload.Enqueue(expectedFile);
                    _anglrMediaToDownloadCount.Release();
                }
                _messenger.Publish(new SyncMessage(this, true));
            }
        }


        /// <summary>
        /// Local names from the user and third-party folders are pooled and compared by filename
        /// only, so a descriptor counts as present if either folder has a file with that name,
        /// whoever owns it.
        /// </summary>
        private IEnumerable<MediaDescriptor> SelectUserFilesToDownload(IEnumerable<MediaDescriptor> expectedUserFiles)
        {
            string[] localUserMedia = Directory.GetFiles(FileManager.GetUserDataPath())
                            .Select(Path.GetFileName).ToArray();
            string[] localThirdPartyMedia = Directory.GetFiles(FileManager.GetThirdPartyDataPath())
                            .Select(Path.GetFileName).ToArray();
            string[] localUserMediaFiles = localThirdPartyMedia.Union(localUserMedia).ToArray();
            //filter out any user media that we already have saved locally, and that we haven't downloaded yet
            return expectedUserFiles.Distinct().Where(
                mf =>
                mf != null &&
                !string.IsNullOrWhiteSpace(mf.Filename) &&
                //if it's already downloaded, don't queue it
                !localUserMediaFiles.Contains(mf.Filename) &&
                //if it was already downloaded but failed, don't attempt to download it again
                !_failedUserMediaFileDownloads.Contains(mf) &&
                //if it's already queued to download, don't queue it again
                !_queuedUserMediaToDownload.Contains(mf)).ToList();
        }

        /// <summary>
        /// Returns nothing when no user ID is set. Otherwise it keeps names that pass the filters
        /// and also exist in the user data folder; Intersect also drops repeated names. The query
        /// is lazy, so it is evaluated again each time the caller enumerates it.
        /// </summary>
        private IEnumerable<string> SelectUserFilesToUpload(IEnumerable<MediaDescriptor> expectedUserFiles)
        {
            //make sure we're logged in
            if (LoginManager.UserId == null)
                return Enumerable.Empty<string>();
            //upload all local user media that the server doesn't have or
            //isn't queued to download or upload
            List<string> localUserFiles = Directory.GetFiles(FileManager.GetUserDataPath())
                .Select(Path.GetFileName).ToList();

            // Only descriptors whose owner equals the current user's parsed ID can be uploaded, so
            // third-party media never is.
            var result = expectedUserFiles.Distinct().Where(
                mf =>
                mf != null &&
                !string.IsNullOrWhiteSpace(mf.Filename) &&
                //if it's the user's own media
                Guid.Parse(LoginManager.UserId) == mf.OwnerId &&
                //and if it's not already uploaded
                (_serverUserMedia == null || !_serverUserMedia.Any(f => mf.Filename == f)) &&
                //and if it's not already queued to upload
                !_queuedUserMediaToUpload.Contains(mf.Filename)).Select(mf => mf.Filename);
            //and if we have the file locally

            //intersection
            return result.Intersect(localUserFiles);
        }

        /// <summary>
        /// Same filtering as for user downloads, but against the single folder for this media kind
        /// and by plain filename.
        /// </summary>
        private IEnumerable<string> SelectAnglrFilesToDownload(IEnumerable<string> expectedAnglrFiles)
        {
            //we can't upload anglr media
            List<string> localAnglrMediaFiles = Directory.GetFiles(FileManager.GetAnglrDataPath())
                .Select(Path.GetFileName).ToList();
            //filter out any anglr media that we already have saved locally, and that we haven't downloaded yet
            return expectedAnglrFiles.Distinct().Where(
                f =>
                !string.IsNullOrWhiteSpace(f) &&
                //if it's already downloaded, don't queue it
                !localAnglrMediaFiles.Contains(f) &&
                //if it's already queued to download, don't queue it again
                !_queuedAnglrMediaToDownload.Contains(f) &&
                //if it was already downloaded before but failed, don't attempt to download again
                !_failedAnglrMediaFileDownloads.Contains(f)).ToList();
        }

        /// <summary>
        /// Each pass consumes one semaphore unit, waits for connectivity and checks login before
        /// dequeuing. If the dequeue finds nothing, that unit is used without work. Cancellation
        /// through this loop's token ends the task normally; any other OperationCanceledException
        /// is rethrown, faulting the task that Stop awaits.
        /// </summary>
        private async Task UserMediaUploadTask(CancellationToken cancelToken)
        {
            try
            {
                while (true)
                {
                    await _userMediaToUploadCount.WaitAsync(cancelToken).ConfigureAwait(false);
                    await ConnectivityHelper.WaitForConnectivity(cancelToken).ConfigureAwait(false);
                    if (!LoginManager.UserIsLoggedIn)
                    {
                        // Stop awaits all three loops, this one included, so it is not awaited
                        // here; returning lets Stop finish once the other loops see the token.
                        _ = Stop();
                        return;
                    }
                    if (_queuedUserMediaToUpload.TryDequeue(out string fileToUpload))
                    {
                        await UploadUserMediaFile(fileToUpload, cancelToken).ConfigureAwait(false);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                if (cancelToken.IsCancellationRequested) { return; }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Same wait, connectivity and login pattern as the upload loop, draining the user download
        /// queue.
        /// </summary>
        private async Task UserMediaDownloadTask(CancellationToken cancelToken)
        {
            try
            {
                while (true)
                {
                    await _userMediaToDownloadCount.WaitAsync(cancelToken).ConfigureAwait(false);
                    await ConnectivityHelper.WaitForConnectivity(cancelToken).ConfigureAwait(false);
                    if (!LoginManager.UserIsLoggedIn)
                    {
                        _ = Stop();
                        return;
                    }
                    if (_queuedUserMediaToDownload.TryDequeue(out MediaDescriptor fileToDownload))
                    {
                        await DownloadUserMedia(fileToDownload, cancelToken).ConfigureAwait(false);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                if (cancelToken.IsCancellationRequested) { return; }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Same pattern again, draining the download queue for the other media kind.
        /// </summary>
        private async Task AnglrMediaDownloadTask(CancellationToken cancelToken)
        {
            try
            {
                while (true)
                {
                    await _anglrMediaToDownloadCount.WaitAsync(cancelToken).ConfigureAwait(false);
                    await ConnectivityHelper.WaitForConnectivity(cancelToken).ConfigureAwait(false);
                    if (!LoginManager.UserIsLoggedIn)
                    {
                        _ = Stop();
                        return;
                    }
                    if (_queuedAnglrMediaToDownload.TryDequeue(out string fileToDownload))
                    {
                        await DownloadAnglrMedia(fileToDownload, cancelToken).ConfigureAwait(false);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                if (cancelToken.IsCancellationRequested) { return; }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Files the server list already holds are skipped without a message, because the list may
        /// have grown since the file was queued. Exceptions become failure results. A success adds
        /// the name to the server list so later selections skip it, and a failure is recorded in
        /// the upload-failure bag.
        /// </summary>
        private async Task UploadUserMediaFile(string file, CancellationToken cancelToken)
        {
            if (_serverUserMedia != null && _serverUserMedia.Any(f => file == f))
            {
                //server has the file, no need to upload
                return;
            }

            ApiServiceResult result;
            try
            {
                result = await _apiService.UploadUserMediaFile(file, cancelToken).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                LoggingService.LogException(e, "Failed to upload user file");
                result = ApiServiceResult.IsFailure(e.Message);
            }
            if (result.Success)
            {
                _serverUserMedia?.Add(file);
            }
            else
            {
                _failedUserMediaFileUploads.Add(file);
            }
            _messenger.Publish(new SyncMessage(this, true));

        }

        /// <summary>
        /// Both own and others' media come through the same call, keyed by owner ID. The owner
        /// decides the folder: the current user's files go to the user data folder and all others
        /// to the third-party folder. A file is written only on success and when its name resolves
        /// inside that folder; otherwise it is recorded as failed.
        /// </summary>
        private async Task DownloadUserMedia(MediaDescriptor mediaDescriptor, CancellationToken cancelToken)
        {
            ApiServiceResult<byte[]> result;

            try
            {
                result = await _apiService.DownloadThirdPartyMediaFile(mediaDescriptor.OwnerId, mediaDescriptor.Filename, cancelToken).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                result = ApiServiceResult<byte[]>.IsFailure(e.Message);
            }
            string dataPath = Guid.Parse(LoginManager.UserId) == mediaDescriptor.OwnerId ?
                FileManager.GetUserDataPath() : FileManager.GetThirdPartyDataPath();
            string localPath = Path.Combine(dataPath, mediaDescriptor.Filename);
            if (result.Success && IsInsideFolder(dataPath, localPath))
            {
                File.WriteAllBytes(localPath, result.Payload);
            }
            else
            {
                //if this media failed to download, but was just added to the list (previously wasn't in the list), then store it
                if (!_failedUserMediaFileDownloads.Any(f => f.Filename == mediaDescriptor.Filename))
                {
                    _failedUserMediaFileDownloads.Add(mediaDescriptor);
                }
            }
            _messenger.Publish(new SyncMessage(this, true));
        }

        /// <summary>
        /// The path is checked before any network call, and an existing local file returns early
        /// without publishing a message.
        /// </summary>
        private async Task DownloadAnglrMedia(string file, CancellationToken cancelToken)
        {
            string dataPath = FileManager.GetAnglrDataPath();
            string localPath = Path.Combine(dataPath, file);

            // A name that resolves outside the folder is marked failed right away, so it is never
            // requested or written.
            if (!IsInsideFolder(dataPath, localPath))
            {
                _failedAnglrMediaFileDownloads.Add(file);
                _messenger.Publish(new SyncMessage(this, true));
                return;
            }

            if (File.Exists(localPath))
            {
                //Anglr media never changes, so keep what's local and don't redownload it
                return;
            }
            ApiServiceResult<byte[]> result;

            try
            {
                result = await _apiService.DownloadZaldevanMediaFile(file, ZaldevanMediaType.Uncompressed, cancelToken).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                result = ApiServiceResult<byte[]>.IsFailure(e.Message);
            }
            if (result.Success)
            {
                File.WriteAllBytes(localPath, result.Payload);
            }
            else
            {
                _failedAnglrMediaFileDownloads.Add(file);
            }
            _messenger.Publish(new SyncMessage(this, true));
        }

        /// <summary>
        /// Resolves both paths to full form and requires the path to start with the folder plus a
        /// trailing separator. For example, with folder /data/m, the name ../x.jpg resolves to
        /// /data/x.jpg and fails. The separator stops /data/mx/a from matching, and the length
        /// check rejects the folder itself, as when the name is empty. The comparison is ordinal
        /// and case-sensitive, and an empty folder means the current directory.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            string fullFolder = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!fullFolder.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
                fullFolder += Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullFolder, StringComparison.Ordinal) && fullPath.Length > fullFolder.Length;
        }
    }
}
