/*
 * Rod-and-reel combo row built from a UserRig. The constructor copies the rig's id, display name
 * and description, then loads the preferred image on a background task. ColorPalette calls the
 * supplied function on each read, so the owner decides which palette applies. Category falls back
 * from the rod's category to the reel family's category, then to "Other".
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using PelraRio.Common.Services.Media;
using PelraRio.Common.Style;
using PelraRio.Domain.UserGear;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.ListItems
{
    public class UserGearRodComboItemViewModel: MvxViewModel
    {
        public IPageColorPalette ColorPalette => GetColorPalette();
        public UserRig UserRig { get; private set; }

        private byte[] _imageData;
        public byte[] ImageData
        {
            get => _imageData;
            private set => SetProperty(ref _imageData, value);
        }

        private string _name;
        public string Name
        {
            get => _name;
            private set => SetProperty(ref _name, value);
        }

        private string _description;
        public string Description
        {
            get => _description;
            private set => SetProperty(ref _description, value);
        }

        public ICommand ItemSelectedCommand { get; private set; }

        public long RecordId { get; private set; }

        /// <summary>
        /// Example: a rig with no UserRod whose reel family has category Spinning yields Spinning;
        /// with neither chain set it yields Other.
        /// </summary>
        public string Category => UserRig.UserRod?.Rod?.GearCategory?.Name ?? UserRig.UserReel?.GearFamily?.GearCategory?.Name ?? "Other";

        private readonly MediaService _mediaService = Mvx.IoCProvider.Resolve<MediaService>();
        private readonly IMvxMainThreadAsyncDispatcher _mainThreadDispatcher = Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>();
        private Func<IPageColorPalette> GetColorPalette;


        public UserGearRodComboItemViewModel(
            UserRig rig, 
            ICommand itemSelectedCommand, 
            Func<IPageColorPalette> getColorPalette)
        {
            GetColorPalette = getColorPalette;
            UserRig = rig;

            // A rig with a null Id gets RecordId 0.
            RecordId = rig.Id ?? 0;
            Name = rig.GetDisplayName();
            Description = rig.GetDisplayDescription();
            ItemSelectedCommand = itemSelectedCommand;

            Task.Run(async () =>
            {
                var (image, isUserImage) = rig.GetPreferredDisplayImage();
                if (!string.IsNullOrWhiteSpace(image))
                {
                    // User images are read through the synchronous GetUserPhotoData; others are
                    // fetched as thumbnails with no cancellation. ImageData changes only on
                    // success, and a blank image name skips the load entirely.
                    var imageDataRequest = isUserImage 
                        ? _mediaService.GetUserPhotoData(image)
                        : await _mediaService.GetAnglrPhotoData(image, JalvoTro.Shared.Enums.ZaldevanMediaType.Thumb,CancellationToken.None);
                    if (imageDataRequest.Success)
                    {
                        ImageData = imageDataRequest.Payload;
                    }
                }
            });
        }
    }
}
