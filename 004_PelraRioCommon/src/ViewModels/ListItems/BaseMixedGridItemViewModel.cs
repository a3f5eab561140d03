/*
 * Grid item that carries a name, a double-width flag and image bytes filled in after construction.
 * The constructor starts InitializeImage without awaiting it, so ImageData is null at first and
 * raises a property change only when a load succeeds. The source follows ImageUrlType: User reads
 * a local photo synchronously through MediaService, Zaldevan fetches a thumbnail through
 * MediaService, and Absolute downloads the URL through ApiService.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using JalvoTro.Shared.Enums;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Services.Media;
using MvvmCross;
using MvvmCross.ViewModels;
using Nito.AsyncEx;

namespace PelraRio.Common.ViewModels.ListItems
{
    public class BaseMixedGridItemViewModel: MvxViewModel, IMixedGridItemViewModel
    {
        public string Name { get; private set; }
        public bool DoubleWide { get; private set; }
        private byte[] _imageData;
        public byte[] ImageData
        {
            get => _imageData;
            set => SetProperty(ref _imageData, value);
            
        }

        /// <summary>
        /// Used by the Zaldevan and Absolute paths. Each such load cancels and disposes the
        /// previous source before creating a new one, so only the newest download can still set
        /// ImageData.
        /// </summary>
        private CancellationTokenSource _imageDownloadCts = new();
        private readonly MediaService _mediaService = Mvx.IoCProvider.Resolve<MediaService>();
        private readonly ApiService _apiService = Mvx.IoCProvider.Resolve<ApiService>();
        

        public BaseMixedGridItemViewModel(string name, bool doubleWide, string imagePath, ImageUrlType imageUrlType)
        {
            Name = name;
            DoubleWide = doubleWide;

            // The returned task is neither awaited nor observed here. A blank path or an unmatched
            // type leaves ImageData null.
            InitializeImage(imagePath, imageUrlType).Ignore();
        }

        private async Task InitializeImage(string imageUrl, ImageUrlType imageUrlType)
        {
            if (!string.IsNullOrWhiteSpace(imageUrl))
            {
                if (imageUrlType == ImageUrlType.User)
                {
                    var imageDataRequest = _mediaService.GetUserPhotoData(imageUrl);
                    if (imageDataRequest.Success)
                    {
                        ImageData = imageDataRequest.Payload;
                    }
                }
                else if (imageUrlType == ImageUrlType.Zaldevan)
                {
                    _imageDownloadCts?.Cancel();
                    _imageDownloadCts?.Dispose();
                    _imageDownloadCts = new CancellationTokenSource();
                    try
                    {
                        var imageDataRequest =
                            await _mediaService.GetAnglrPhotoData(imageUrl, ZaldevanMediaType.Thumb, _imageDownloadCts.Token);
                        if (imageDataRequest.Success)
                        {
                            ImageData = imageDataRequest.Payload;
                        }
                    }
                    catch (OperationCanceledException) {}
                }
                else if (imageUrlType == ImageUrlType.Absolute)
                {
                    _imageDownloadCts?.Cancel();
                    _imageDownloadCts?.Dispose();
                    _imageDownloadCts = new CancellationTokenSource();
                    try
                    {
                        var imageDataRequest = await _apiService.GetImageDataForUrl(imageUrl, _imageDownloadCts.Token);
                        if (imageDataRequest.Success)
                        {
                            ImageData = imageDataRequest.Payload;
                        }
                    }
                    catch (OperationCanceledException) { }
                }
            }
        }
    }
}
