/*
 * Wraps a featured brand for a tile and fetches its square logo in the background. On a successful
 * download, ImagePath is set to the logo's file in the app data folder and a change is raised so
 * the bound image updates. Until then, or if the download fails, ImagePath stays null.
 */
using JalvoTro.Shared.Enums;
using PelraRio.Common.Services.Media;
using PelraRio.Domain.Gear;
using MvvmCross;
using MvvmCross.ViewModels;
using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels.Gear.Browse
{
    public class FeaturedBrandItemViewModel : MvxViewModel
    {
        private readonly MediaService _mediaService = Mvx.IoCProvider.Resolve<MediaService>();

        public FeaturedBrandItemViewModel(Brand manufacturer)
        {
            Manufacturer = manufacturer;

            // The task is not awaited, so the constructor returns before the logo is fetched.
            Task.Run(async () =>
            {
                var photoDataRequest =
                    await _mediaService.GetAnglrPhotoData(Manufacturer.LogoUrlSquare, ZaldevanMediaType.Shared);

                if (photoDataRequest.Success)
                {
                    ImagePath = FileManager.GetAnglrDataPath() + "/" + Manufacturer.LogoUrlSquare;
                    await RaisePropertyChanged(() => ImagePath);
                }
            });
        }

        public Brand Manufacturer { get; private set; }
        public string ImagePath { get; private set; }
    }
}
