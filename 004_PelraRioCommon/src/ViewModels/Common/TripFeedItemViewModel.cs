/*
 * Builds a feed entry for a trip from a TripFeedItemModel. The constructor copies its counts,
 * rounds the distance to one decimal place, formats the duration into text and maps the trip mode
 * to an icon. Photo paths are not resolved there: InitializeChildViewModel must be awaited
 * afterwards to set ImagePath from the main trip image and to fill TripPhotos. The MediaService is
 * resolved from the IoC container when the item is constructed and is shared by those lookups. One
 * command opens the replay URL in an embedded web view, another opens the photo gallery, and
 * CreateDiscussionParams passes the same header state on to the discussion.
 */
using System;
using System.Threading.Tasks;
using JalvoTro.Shared.Enums;
using JalvoTro.Web.Api.Models.Feed;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Services.Media;
using PelraRio.Common.ViewModels.Profile;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Xamarin.Essentials;

namespace PelraRio.Common.ViewModels.Common
{
    public class TripFeedItemViewModel : FeedItemViewModel
    {
        private readonly MediaService _mediaService;

        private MvxObservableCollection<TripPhotoViewModel> _tripPhotos;
        public MvxObservableCollection<TripPhotoViewModel> TripPhotos
        {
            get { return _tripPhotos; }
            set { SetProperty(ref _tripPhotos, value); }
        }

        /// <summary>
        /// Takes one third of the display width in device-independent units, plus 10. For example,
        /// 1080 px at density 3 gives 360 / 3 + 10 = 130.
        /// </summary>
        public double ImagesCollectionViewHeight => DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density / 3 + 10;
        /// <summary>
        /// Set once in the constructor. It is true only when Photos has three or more entries; a
        /// null Photos gives false.
        /// </summary>
        public bool IsTripImagesShow { get; }

        public string TripName { get; }
        public string ModeImage { get; }
        public int Catches { get; }
        public decimal Distance { get; }
        public int Species { get; }
        public int TotalPhotos { get; }
        public string Duration { get; }
        public int Badges { get; }
        public string[] Photos { get; }
        public TripMode Mode { get; }
        public string DatePlusMode { get; }

        private string TripImage { get; }
        private string ReplayUrl { get; }

        public TripFeedItemViewModel(
            TripFeedItemModel tripFeedItemModel,
            ProfileImageViewModel profileImageViewModel,
            string userName,
            FeedControlsGroupViewModel.FeedTypeEnum feedType) : base(profileImageViewModel, tripFeedItemModel, userName, feedType)
        {
            _mediaService = Mvx.IoCProvider.Resolve<MediaService>();

            _tripPhotos = new MvxObservableCollection<TripPhotoViewModel>();

            TripName = tripFeedItemModel.Name;
            TripImage = tripFeedItemModel.Image;
            Catches = tripFeedItemModel.Catches;
            // Math.Round on a decimal rounds half to even by default, so 2.45 becomes 2.4 and 2.55
            // becomes 2.6.
            Distance = Math.Round((decimal)tripFeedItemModel.Distance, 1);
            Species = tripFeedItemModel.Species;
            ReplayUrl = tripFeedItemModel.ReplayUrl;
            TotalPhotos = tripFeedItemModel.TotalPhotos;

            // Whole days are counted into the hours; 1h 5m gives "1hr5m", 26h 5m gives "26hr5m".
            if ((int)tripFeedItemModel.Duration.TotalHours > 0)
            {
                Duration += $"{(int)tripFeedItemModel.Duration.TotalHours}hr";
            }
            if (tripFeedItemModel.Duration.Minutes > 0)
            {
                Duration += $"{tripFeedItemModel.Duration.Minutes}m";
            }
            // A duration under one minute, such as 30 seconds, shows as "0m". Two whole hours show
            // as "2hr", with no minutes part.
            if (tripFeedItemModel.Duration.TotalMinutes < 1)
            {
                Duration += $"{0}m";
            }

            Photos = tripFeedItemModel.Photos;
            Badges = tripFeedItemModel.Badges;
            // A null mode leaves ModeImage null, so HasTripMode becomes false. A mode outside the
            // three cases throws ArgumentException from the constructor.
            if (tripFeedItemModel.Mode != null)
            {
                switch (tripFeedItemModel?.Mode)
                {
                    case TripMode.Motor:
                        ModeImage = "motorfeed.png";
                        break;
                    case TripMode.OnFoot:
                        ModeImage = "wadefeed.png";
                        break;
                    case TripMode.Paddle:
                        ModeImage = "kayakfeed.png";
                        break;
                    default:
                        throw new ArgumentException("Invalid Trip Mode");
                }
            }

            HasTripMode = !string.IsNullOrWhiteSpace(ModeImage);
            IsTripImagesShow = Photos?.Length >= 3;
        }

        /// <summary>
        /// A new command is created on each read of the property. It navigates with the ReplayUrl
        /// of the item passed as the parameter, not with this instance's URL.
        /// </summary>
        public IMvxAsyncCommand<TripFeedItemViewModel> TripPhotoSelectedCommand => new MvxAsyncCommand<TripFeedItemViewModel>(async (item) =>
        {
            await NavigationService.Navigate<EmbeddedWebViewViewModel, EmbeddedWebViewBundle>(new EmbeddedWebViewBundle(item.ReplayUrl, true));
        });

        /// <summary>
        /// Awaits each path lookup in turn, starting with the main image. A failed lookup is
        /// skipped, so TripPhotos can end up with fewer entries than Photos.
        /// </summary>
        public async Task InitializeChildViewModel()
        {
            var mediaPathResult = await _mediaService.GetOtherUserPhotoPath(TripImage, ProfileImageViewModel.UserId.ToString());
            if (mediaPathResult.Success)
            {
                ImagePath = mediaPathResult.Payload;
            }

            foreach (var photo in Photos)
            {
                mediaPathResult = await _mediaService.GetOtherUserPhotoPath(photo, ProfileImageViewModel.UserId.ToString());
                if (mediaPathResult.Success)
                {
                    // Only the last photo gets the more-photos button, and only when the server
                    // total exceeds the photos sent. For example, with 3 photos and TotalPhotos 7,
                    // the third photo is flagged.
                    var showAdditionalPhotosButton = Array.IndexOf(Photos, photo) == (Photos.Length - 1) && TotalPhotos > Photos.Length;
                    // No position is passed, so each item's PhotosPosition uses the default of 0.
                    TripPhotos.Add(new TripPhotoViewModel(mediaPathResult.Payload, showAdditionalPhotosButton, TotalPhotos, feedItemId: FeedItemId, userId: ProfileImageViewModel.UserId));
                }
            }
        }

        /// <summary>
        /// The arguments are positional, so their order must follow the DiscussionParams
        /// constructor.
        /// </summary>
        protected override Discussion.DiscussionParams CreateDiscussionParams() => new Discussion.DiscussionParams(
                FeedItemId,
                ImagePath,
                TotalBumps,
                BumpedByUser,
                DisplayName,
                FeedItemDate,
                TripName,
                ProfileImageViewModel,
                ReplayUrl,
                ModeImage,
                true,
                HasTripMode,
                TotalComments);

        /// <summary>
        /// Opens the full gallery for this feed item, using its own FeedItemId and the poster's
        /// UserId.
        /// </summary>
        public IMvxAsyncCommand PhotoSelectedCommand => new MvxAsyncCommand(async () =>
        {
            await NavigationService.Navigate<FeedPhotosViewModel, FeedPhotosSelection>(new FeedPhotosSelection(FeedItemId, ProfileImageViewModel.UserId, TotalPhotos));
        });
    }
}
