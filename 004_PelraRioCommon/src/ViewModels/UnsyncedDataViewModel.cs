/*
 * Lists everything on the device that still waits to sync: local entities from storage plus counts
 * of images queued or failed in the image sync service. The list loads when the view appears and
 * reloads on every sync message while the view is visible. Refresh starts the background pulse
 * jobs and shows a loading state, which the next sync message clears; a thrown error clears it at
 * once. Tapping a row that failed to sync shows its failure reason.
 */
using PelraRio.Common.AppStart.Config;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Media;
using PelraRio.Common.Services.Sync;
using PelraRio.Common.ViewModels.ListItems;
using PelraRio.LocalStorage;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels
{
    public class UnsyncedDataViewModel : ViewModelBase
    {
        /// <summary>
        /// These services are resolved from the IoC container when the view model is constructed.
        /// </summary>
        private ImageSyncService _imageSyncService = Mvx.IoCProvider.Resolve<ImageSyncService>();
        private HeartbeatService _heartbeatService = Mvx.IoCProvider.Resolve<HeartbeatService>();
        private IAppConfig _appConfig = Mvx.IoCProvider.Resolve<IAppConfig>();
        private readonly MessageListener<SyncMessage> _syncMessageListener = new MessageListener<SyncMessage>();
        private readonly object _updateLock = new object();
        private bool _isLoadingData;

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            LoadUnsyncedEntities();
            // Subscribing after the first load means only later sync messages trigger reloads.
            _syncMessageListener.Subscribe(HandleSyncMessage);
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
            // Stops reloads while the view is hidden; the next ViewAppeared loads fresh data and
            // subscribes again.
            _syncMessageListener.Unsubscribe();
        }

        private void Refresh()
        {
            IsLoadingData = true;
            // Not awaited; on success the loading flag stays set until HandleSyncMessage clears
            // it.
            Task.Run(async () =>
            {
                try
                {
                    await _heartbeatService.RunPulseJobs();
                }
                catch
                {
                    IsLoadingData = false;
                }
            });
        }

        #region Data Updates

        private void HandleSyncMessage(SyncMessage message)
        {
            LoadUnsyncedEntities();
            IsLoadingData = false;
        }

        private void LoadUnsyncedEntities()
        {
            // Loads can come from ViewAppeared and from sync messages, and the lock lets only one
            // of them build the list at a time.
            lock (_updateLock)
            {

                var unsyncedDataServiceResult = LocalDataService.GetUnsyncedEntities();

                if (unsyncedDataServiceResult.Success)
                {
                    var result = new List<UnsyncedItemViewModel>(
                        unsyncedDataServiceResult.Payload
                        .Select(i => new UnsyncedItemViewModel(i.ToString(), i.DidFailToSync, i.SyncFailureReason)));

                    result.AddRange(GetUnsyncedImageViewModels());

                    // The bound collection is replaced in one step on the UI thread.
                    RunOnUIThread(() => UnsyncedEntities.ReplaceWith(result));
                }
                else
                {
                    // On failure the previous list stays as it was.
                    InvokeShowMessage(ErrorTitle, unsyncedDataServiceResult.FailureMessage);
                }
            }
        }

        /// <summary>
        /// A row is added only for a count above zero; for example, 3 pending uploads give "3 user
        /// images to upload". Download failures appear only when the app config turns them on,
        /// while upload failures always do. Image rows are never marked as failed.
        /// </summary>
        private IEnumerable<UnsyncedItemViewModel> GetUnsyncedImageViewModels()
        {
            var model = new List<UnsyncedItemViewModel>();
            var anglrImagesToDownload = _imageSyncService.AnglrMediaScheduledToDownload;
            if (anglrImagesToDownload > 0)
            {
                model.Add(new UnsyncedItemViewModel($"{anglrImagesToDownload} Anglr images to download", false, null));
            }

            var userImagesToDownload = _imageSyncService.UserMediaScheduledToDownload;
            if (userImagesToDownload > 0)
            {
                model.Add(new UnsyncedItemViewModel($"{userImagesToDownload} user images to download", false, null));
            }

            if (_appConfig.ShowMediaDownloadFailures)
            {
				var userImagesFailedToDownload = _imageSyncService.FailedToDownloadUserMedia;
				if (userImagesFailedToDownload > 0)
				{
					model.Add(new UnsyncedItemViewModel($"{userImagesFailedToDownload} user images failed to download", false, null));
				}
			}

            var userImagesToUpload = _imageSyncService.UserMediaScheduledToUpload;
            if (userImagesToUpload > 0)
            {
                model.Add(new UnsyncedItemViewModel($"{userImagesToUpload} user images to upload", false, null));
            }

            var userImagesFailedToUpload = _imageSyncService.FailedToUploadUserMedia;
            if (userImagesFailedToUpload > 0)
            {
                model.Add(new UnsyncedItemViewModel($"{userImagesFailedToUpload} user images failed to upload", false, null));
            }

            return model;
        }

        #endregion

        public bool IsLoadingData
        {
            get { return _isLoadingData; }
            set { SetProperty(ref _isLoadingData, value); }
        }

        private MvxObservableCollection<UnsyncedItemViewModel> _unsyncedEntities = new MvxObservableCollection<UnsyncedItemViewModel>();
        public MvxObservableCollection<UnsyncedItemViewModel> UnsyncedEntities
        {
            get { return _unsyncedEntities; }
            set { SetProperty(ref _unsyncedEntities, value); }
        }

        public IMvxCommand RefreshDataCommand =>
            new MvxCommand(Refresh);

        public IMvxCommand ItemSelectedCommand =>
            new MvxCommand<UnsyncedItemViewModel>(item =>
            {
                // Only rows marked as failed react; tapping any other row does nothing.
                if (item.DidFailSync)
                {
                    InvokeShowMessage("Sync Error", item.SyncFailureReason);
                }
            });
    }
}
