/*
 * Holds one photo as bytes and gives the view a stream factory over them. The bytes come in
 * directly through Prepare(byte[]), or are fetched by path from MediaService in Prepare(string).
 * If that lookup fails, the result is logged and PhotoData keeps its earlier value. ImageStream
 * calls GetStreamFromPhotoData each time the view asks, so every request gets its own MemoryStream
 * over the current bytes.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using PelraRio.Common.Services.Media;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.Photos
{
    public class BasePhotoViewModel : ViewModelBase, IMvxViewModel<string>, IMvxViewModel<byte[]>
    {
        protected byte[] PhotoData;

        private readonly MediaService _mediaService;
        
        public Func<CancellationToken, Task<Stream>> ImageStream => GetStreamFromPhotoData;

        public BasePhotoViewModel(MediaService mediaService)
        {
            _mediaService = mediaService ?? throw new ArgumentNullException(nameof(MediaService));
        }

        public void Prepare(byte[] photoData)
        {
            PhotoData = photoData;
        }
        
        public void Prepare(string photoPath)
        {
            var result = _mediaService.GetUserPhotoData(photoPath);

            if (result.Success)
            {
                PhotoData = result.Payload;
            }
            else
            {
                LoggingService.LogServiceResult(result);
            }
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            
            if(ImageStream == null)
            {
                InvokeToast("Error loading photo");
            }
        }

        protected virtual void SetPhotoData(byte[] data)
        {
            PhotoData = data;
            // Raising the change for ImageStream makes bound views ask for a new stream over the
            // replaced bytes.
            RaisePropertyChanged(() => ImageStream);
        }

        private Task<Stream> GetStreamFromPhotoData(CancellationToken cancelToken)
        {
            var taskCompletion = new TaskCompletionSource<Stream>();

            if (PhotoData != null)
            {
                taskCompletion.TrySetResult(new MemoryStream(PhotoData));
            }
            else
            {
                // With no bytes, the returned task ends cancelled instead of carrying a null
                // stream.
                taskCompletion.TrySetCanceled();
            }

            return taskCompletion.Task;
        }
    }
}
