/*
 * Turns a user's kayak record into a selectable list-cell view model. The constructor picks model
 * and brand text from custom or catalogue values and the vessel's preferred display image.
 * InitializeFields then stores the text and starts InitializeImage without awaiting it. IsSelected
 * and the optional selection command let a list mark and act on the chosen cell.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using JalvoTro.Shared.Enums;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Services;
using PelraRio.Common.Services.Media;
using PelraRio.Common.Style;
using PelraRio.Domain.UserGear;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.ListItems
{
    public class UserKayakItemViewModel : MvxViewModel
    {
        private Func<IPageColorPalette> GetColorPalette;
        public IPageColorPalette ColorPalette => GetColorPalette.Invoke();

        public long LocalId { get; set; }
        public string? Name { get; private set; }
        private byte[] _imageData;
        public byte[] ImageData
        {
            get => _imageData;
            // SetProperty notifies only on change; the extra RaisePropertyChanged notifies again,
            // so a binding is told even when the same array is assigned.
            set
            {
                SetProperty(ref _imageData, value);
                RaisePropertyChanged(nameof(ImageData));
            }
        }
        public string? Paddles { get; private set; }
        public string? PFD { get; private set; }
        public string? Mods { get; private set; }
        private bool _isSelected;
        public bool IsSelected { get => _isSelected; set => SetProperty(ref _isSelected, value); }

        /// <summary>
        /// ColorPalette is not stored, so bindings re-read it only after this notification; call it
        /// when the app palette changes.
        /// </summary>
        internal void AppPaletteChanged()
        {
            RaisePropertyChanged(nameof(ColorPalette));
        }

        public UserKayakItemViewModel(UserVessel userVessel, Func<IPageColorPalette> getColorPalette, IMvxCommand<UserKayakItemViewModel>? userKayakSelectedCommand = null)
        {
            GetColorPalette = getColorPalette;
            UserKayakSelectedCommand = userKayakSelectedCommand;
            // Returns the image path and whether it is the user's own photo, which picks the
            // loader used in InitializeImage.
            var imageData = userVessel.GetPreferredDisplayImage();
            // Id.Value requires the vessel to have an Id. The model is the catalogue name unless
            // blank, then CustomModel; the brand is CustomBrand unless blank, then the catalogue
            // brand name.
            InitializeFields(userVessel.Id.Value,
                string.IsNullOrWhiteSpace(userVessel.Vessel.Name) ? userVessel.CustomModel : userVessel.Vessel.Name,
                string.IsNullOrWhiteSpace(userVessel.CustomBrand) ? userVessel.Vessel?.Brand?.Name : userVessel.CustomBrand,
                imageData.imageUrl, imageData.isCustom, userVessel.CustomPaddles, userVessel.CustomPfd, userVessel.Mods);
        }

        private void InitializeFields(long localId, string? model, string? brand, string? imageName, bool isUserImage, string? paddles, 
            string? pfd, string? mods)
        {
            LocalId = localId;
            Name = brand;
            Paddles = paddles;
            PFD = pfd;
            Mods = model;
            // Not awaited: a user's own image is set before the constructor returns, while a
            // catalogue download sets ImageData later.
            InitializeImage(imageName, isUserImage);
        }
        
        /// <summary>
        /// Optional; stays null when the constructor gets no command.
        /// </summary>
        public IMvxCommand<UserKayakItemViewModel>? UserKayakSelectedCommand { get; set; }
        
        private readonly IMvxMessenger _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
        private readonly MediaService _mediaService = Mvx.IoCProvider.Resolve<MediaService>();

        /// <summary>
        /// Recreated for each catalogue download so a newer call cancels the one before it.
        /// </summary>
        private CancellationTokenSource? _imageDownloadCts = null;

        /// <summary>
        /// Downloads the desired image from the passed in `imageUrl` and sets it as the `ImageData` property after the download has finished.
        /// </summary>
        /// <param name="imageUrl">The restricted, relative `AnglrMedia` path that the image is stored at</param>
        /// <param name="isUserImage">If this is true, `imageUrl` is referring to an image on the user themself and we need to call
        /// `GetUserPhotoData`, if this is false, `imageUrl` must be a public AnglrMedia image and we need to call `GetAnglrPhotoData`</param>
        private async Task InitializeImage(string imageUrl, bool isUserImage)
        {
            // A null or blank path leaves ImageData untouched.
            if (!string.IsNullOrWhiteSpace(imageUrl))
            {
                if (isUserImage)
                {
                    // User photos load synchronously with no token; a failed result leaves
                    // ImageData as it was.
                    var imageDataRequest = _mediaService.GetUserPhotoData(imageUrl);
                    if (imageDataRequest.Success)
                    {
                        ImageData = imageDataRequest.Payload;
                    }
                }
                else
                {
                    _imageDownloadCts?.Cancel();
                    _imageDownloadCts?.Dispose();
                    _imageDownloadCts = new CancellationTokenSource();

                    // Cancelling the download is swallowed, leaving ImageData unchanged.
                    try
                    {
                        var imageDataRequest =
                            await _mediaService.GetAnglrPhotoData(imageUrl, ZaldevanMediaType.GearItem, _imageDownloadCts.Token);
                        if (imageDataRequest.Success)
                        {
                            ImageData = imageDataRequest.Payload;
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // ignored, we just cancelled this
                    }
                }
            }
        }
    }
}
