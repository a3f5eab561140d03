/*
 * Describes one thumbnail in a trip's photo strip. Its sizes come from the current display width,
 * and its text labels are built once in the constructor. The class is not a view model base type,
 * so it resolves its colour palette and navigation service from the IoC container itself. Its
 * command opens the photo gallery only when a user id was supplied.
 */
using PelraRio.Common.Style;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using Xamarin.Essentials;
using System;

namespace PelraRio.Common.ViewModels.Common
{
    public class TripPhotoViewModel
    {
        /// <summary>
        /// Resolved from the container on each read rather than cached.
        /// </summary>
        public virtual IPageColorPalette ColorPalette => Mvx.IoCProvider.Resolve<IAppColorPalette>().DefaultPagePalette;
        /// <summary>
        /// One third of the display width in device-independent units, minus 8. A 360-unit-wide
        /// display gives 112; TotalPhotosLabelWidth gives 100 for the same width.
        /// </summary>
        public double ImageSize => DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density / 3 - 8;
        public double TotalPhotosLabelWidth => DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density / 3 - 20;

        public string ImagePath { get; }
        public Guid? UserId { get; }
        public int TotalPhotos { get; }
        public long FeedItemId { get; }
        public string PhotosPosition { get; }
        public string AdditionalPhotos { get; }
        public bool ShowAdditionalPhotosButton { get; }

        /// <summary>
        /// The field initializer runs before the constructor body, so the service is resolved once
        /// for each instance.
        /// </summary>
        protected readonly IMvxNavigationService NavigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();

        public TripPhotoViewModel(string imagePath, bool showAdditionalPhotosButton, int totalPhotos, int position = 0, long feedItemId = 0, Guid? userId = null)
        {
            FeedItemId = feedItemId;
            UserId = userId;
            TotalPhotos = totalPhotos;

            ImagePath = imagePath;
            ShowAdditionalPhotosButton = showAdditionalPhotosButton;

            // Counts the photos beyond the first three. Math.Max keeps this at 0 when the total is
            // three or fewer, and AdditionalPhotos then stays null. For example, 7 gives "+ 4
            // more".
            var amount = Math.Max(0, totalPhotos - 3);
            if (amount > 0)
            {
                AdditionalPhotos = $"+ {amount} more";
            }

            // When no position is passed, this reads "0 of 7" for a total of 7.
            PhotosPosition = $"{position} of {totalPhotos}";
        }

        public IMvxAsyncCommand PhotoSelectedCommand => new MvxAsyncCommand(async () =>
        {
            // UserId has no value unless one was passed in, so navigation is skipped without one.
            if (!UserId.HasValue)
            {
                return;
            }
            await NavigationService.Navigate<FeedPhotosViewModel, FeedPhotosSelection>(new FeedPhotosSelection(FeedItemId, UserId.Value, TotalPhotos));
        });
    }
}
