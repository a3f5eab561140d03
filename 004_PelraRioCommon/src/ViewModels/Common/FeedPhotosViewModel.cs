/*
 * Loads the photos of one feed item for a viewer page. Prepare fetches the photo names from the
 * API, resolves each one to a local path through the media service, and publishes the resulting
 * photo view models in one batch. Loading starts true and becomes false after either a failed
 * fetch or a completed load. The background turns from white to black only after a successful
 * fetch. FeedPhotosSelection carries the item id, owner id and photo total in, and it is also the
 * declared result type.
 */
using PelraRio.Common.Extensions;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Services.Media;
using PelraRio.Common.ViewModels.Base;
using PelraRio.Common.ViewModels.Profile;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels.Common
{
    /// <summary>
    /// Immutable navigation parameter: the feed item id, the owner's user id for resolving photo
    /// paths, and the total shown by each photo.
    /// </summary>
    public class FeedPhotosSelection
    {
        public FeedPhotosSelection(long feedItemId, Guid userId, int totalPhotos)
        {
            FeedItemId = feedItemId;
            UserId = userId;
            TotalPhotos = totalPhotos;
        }

        public long FeedItemId { get; }
        public Guid UserId { get; }
        public int TotalPhotos { get; }
    }

    public class FeedPhotosViewModel :
        ViewModelBase,
        IMvxViewModel<FeedPhotosSelection, FeedPhotosSelection>,
        IMvxViewModelResult<FeedPhotosSelection>
    {
        private readonly ApiService _apiService = Mvx.IoCProvider.Resolve<ApiService>();
        private readonly MediaService _mediaService = Mvx.IoCProvider.Resolve<Services.Media.MediaService>();

        private MvxObservableCollection<TripPhotoViewModel> _tripPhotos = new MvxObservableCollection<TripPhotoViewModel>();
        public MvxObservableCollection<TripPhotoViewModel> TripPhotos
        {
            get { return _tripPhotos; }
            set { SetProperty(ref _tripPhotos, value); }
        }

        private bool _loading = true;
        public bool Loading
        {
            get => _loading;
            set => SetProperty(ref _loading, value);
        }

        private System.Drawing.Color _backGroundColor = System.Drawing.Color.White;
        public System.Drawing.Color BackGroundColor
        {
            get => _backGroundColor;
            set => SetProperty(ref _backGroundColor, value);
        }

        /// <summary>
        /// Required by IMvxViewModelResult; the navigation framework uses it to hand back a result
        /// when the page closes.
        /// </summary>
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        /// <summary>
        /// Declared async void, so the caller cannot await it, and navigation continues while the
        /// photos load.
        /// </summary>
        public async void Prepare(FeedPhotosSelection parameter)
        {
            // Get full feed item results.
            ApiServiceResult<string[]> photosResult = await _apiService.GetFeedItemPhotos(parameter.FeedItemId);

            // On failure the collection is left as it is and loading ends.
            if (photosResult.Failure)
            {
                Loading = false;
                return;
            }
            // Cleared only after a successful fetch, so a failed fetch leaves earlier photos in
            // place.
            TripPhotos.Clear();

            var tripPhotos = new List<TripPhotoViewModel>();
            // Counts only photos whose path resolved, so numbering stays contiguous. If the second
            // of three names fails, the third gets position 2, while TotalPhotos still comes from
            // the parameter.
            var photoPosition = 0;
            foreach (var photoName in photosResult.Payload)
            {
                var localPhotoPathResult = await _mediaService.GetOtherUserPhotoPath(photoName, parameter.UserId.ToString());

                if(localPhotoPathResult.Success)
                {
                    photoPosition++;

                    tripPhotos.Add(
                        new TripPhotoViewModel(
                                localPhotoPathResult.Payload, showAdditionalPhotosButton: false, parameter.TotalPhotos, photoPosition));
                }                
            }

            Loading = false;

            BackGroundColor = System.Drawing.Color.Black;

            // All photos are added in one AddRange after the loop rather than one by one.
            TripPhotos.AddRange(tripPhotos);
        }
    }
}
