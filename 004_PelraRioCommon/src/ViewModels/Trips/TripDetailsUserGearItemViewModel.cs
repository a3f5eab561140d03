/*
 * A trip-details gear row that begins loading its image as soon as it is built and hands the view
 * a delegate that turns the bytes into a stream. User images are read from local storage through
 * MediaService, while other images are downloaded with a cancellation token. Disposing the row
 * cancels the download.
 */
using PelraRio.Common.Services.Media;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ServiceDefinition.Data;
using JalvoTro.Shared.Enums;
using MvvmCross;
using Nito.AsyncEx;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels.Trips
{
    public class TripDetailsUserGearItemViewModel : IDisposable
    {
        public int RecordId { get; private set; }
        public string Name { get; private set; }
        public GearType Type { get; private set; }
        public bool IsAddGear { get; private set; }

        private readonly MediaService _mediaService = Mvx.IoCProvider.Resolve<MediaService>();

        private CancellationTokenSource _imageDownloadCts;
        /// <summary>
        /// Started in the constructor; a failed load is stored here and rethrown to every caller of
        /// ImageStream.
        /// </summary>
        private Task<byte[]> _imageDownloadTask;

        /// <summary>
        /// The view calls this delegate with its own token and gets a new MemoryStream over the
        /// loaded bytes each time.
        /// </summary>
        public Func<CancellationToken, Task<Stream>> ImageStream => GetStreamFromPhotoData;

        private bool disposedValue = false;

        public TripDetailsUserGearItemViewModel(
            int recordId,
            string name,
            GearType type,
            string imagePath,
            bool isUserImage,
            bool isAddGear = false)
        {
            RecordId = recordId;
            Name = name;
            Type = type;
            IsAddGear = isAddGear;
            _imageDownloadCts = new CancellationTokenSource();
            _imageDownloadTask = InitializeImage(imagePath, isUserImage);
        }

        private async Task<Stream> GetStreamFromPhotoData(CancellationToken cancelToken)
        {
            // Convert the task into a stream
            var imageData = await _imageDownloadTask.WaitAsync(cancelToken);
            return new MemoryStream(imageData);
        }

        private async Task<byte[]> InitializeImage(string imageUrl, bool isUserImage)
        {
            if (string.IsNullOrWhiteSpace(imageUrl))
            {
                // No image path gives empty bytes, so the stream is empty rather than an error.
                return new byte[0];
            }

            if (isUserImage)
            {
                // User photos are read synchronously and never use the cancellation token.
                var userImageRequest = _mediaService.GetUserPhotoData(imageUrl);

                if (userImageRequest.Failure)
                {
                    // The exception faults _imageDownloadTask instead of reaching the constructor.
                    throw new ImageLoadException(userImageRequest.FailureMessage);
                }
                return userImageRequest.Payload;
            }

            var imageDataRequest = await _mediaService.GetAnglrPhotoData(imageUrl, ZaldevanMediaType.GearRoot, _imageDownloadCts.Token);

            if (imageDataRequest.Failure)
            {
                throw new ImageLoadException(imageDataRequest.FailureMessage);
            }

            return imageDataRequest.Payload;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Cancels the shared token, so an unfinished download ends and any later
                    // ImageStream call awaits a cancelled or failed task.
                    _imageDownloadCts?.Cancel();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
        }
    }
}
