/*
 * One vessel choice in a list, holding its record id, type, name, selection state and picture
 * bytes. The constructor starts loading the picture without awaiting it. A user image is read
 * directly from the media service, while any other image is downloaded asynchronously and
 * announced with a property-changed event once it arrives. Each download first cancels and
 * disposes the previous token source, so calling InitializeImage again abandons an earlier fetch.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using JalvoTro.Shared.Enums;
using PelraRio.Common.Services.Media;
using MvvmCross;
using MvvmCross.ViewModels;
using Nito.AsyncEx;

namespace PelraRio.Common.ViewModels.FishMode.StartTrip
{
    public class StartTripVesselItemViewModel : MvxViewModel
    {
        public byte[] ImageData { get; private set; }
        public VesselType VesselType { get; private set; }
        public string Name { get; private set; }
        public long RecordId { get; private set; }
        private bool _isSelected;
        public bool IsSelected { get => _isSelected; set => SetProperty(ref _isSelected, value); }

        private readonly MediaService _mediaService = Mvx.IoCProvider.Resolve<MediaService>();
        /// <summary>
        /// Null until the first server download; replaced on each call that takes the download
        /// path.
        /// </summary>
        private CancellationTokenSource _imageDownloadCts = null;

        public StartTripVesselItemViewModel(long recordId, VesselType type, string name, string imagePath, bool isUserImage)
        {
            RecordId = recordId;
            VesselType = type;
            Name = name;

            // The returned task is not awaited, so the constructor returns before a server image
            // has arrived.
            InitializeImage(imagePath, isUserImage);
        }

        public async Task InitializeImage(string imageUrl, bool isUserImage)
        {
            // A null, empty or whitespace path leaves ImageData as it was.
            if (!string.IsNullOrWhiteSpace(imageUrl))
            {
                if (isUserImage)
                {
                    // This call is not awaited: the photo data comes back as a result directly.
                    var imageDataRequest = _mediaService.GetUserPhotoData(imageUrl);

                    if (imageDataRequest.Success)
                    {
                        // Set without raising a change event; when called from the constructor,
                        // the value is already in place before any binding reads it.
                        ImageData = imageDataRequest.Payload;
                    }
                }
                else
                {
                    //Cancel server downloads
                    _imageDownloadCts?.Cancel();
                    _imageDownloadCts?.Dispose();
                    _imageDownloadCts = new CancellationTokenSource();

                    try
                    {
                        // The download ends after the view has bound, so the change is raised for
                        // the view to pick up the picture.
                        var imageDataRequest = await _mediaService.GetAnglrPhotoData(imageUrl, JalvoTro.Shared.Enums.ZaldevanMediaType.Unknown, _imageDownloadCts.Token);

                        if (imageDataRequest.Success)
                        {
                            ImageData = imageDataRequest.Payload;
                            await RaisePropertyChanged(nameof(ImageData));
                        }
                    }
                    catch (OperationCanceledException) { }
                }
            }
        }
    }
}
