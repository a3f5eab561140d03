/*
 * Turns a user's lure, bait or fly record into a list-cell view model. The constructor
 * pattern-matches the UserGear subtype, picks the name, description, colours and image URL for it,
 * and hands them to InitializeFields, which stores them and calls InitializeImage. No image bytes
 * are fetched here: ImageData holds a loader from the media service that is later called with a
 * cancellation token. ColorPalette and Category are worked out on each read.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Services.Media;
using PelraRio.Common.Style;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using MvvmCross;
using MvvmCross.ViewModels;
using GearType = PelraRio.Common.Models.Enums.GearType;

namespace PelraRio.Common.ViewModels.ListItems
{
    public class UserGearTackleItemViewModel : MvxViewModel
    {
        private Func<IPageColorPalette> GetColorPalette;
        /// <summary>
        /// Calls the supplied delegate on every read, so the palette is never cached here.
        /// </summary>
        public IPageColorPalette ColorPalette => GetColorPalette.Invoke();

        public UserGearTackleItemViewModel(UserGear userGear, ICommand selectedCommand, Func<IPageColorPalette> getColorPalette)
        {
            GetColorPalette = getColorPalette;
            switch (userGear)
            {
                case UserLure userLure:
                    // Lure image falls back in order: the user's own ImageUrl if not blank, then
                    // GearItem's, then Lure's. For example, a blank user URL with no GearItem uses
                    // Lure.ImageUrl and passes isUserImage false. A missing Id becomes 0.
                    InitializeFields(userLure.Id.GetValueOrDefault(), GearType.Lures,
                        userLure.GetDisplayName(includeBrand: false, categoryFallback: false),
                        userLure.GetDisplayDescription(), userLure.PrimaryColor?.Hex, userLure.SecondaryColor?.Hex,
                        !string.IsNullOrWhiteSpace(userLure.ImageUrl)
                            ? userLure.ImageUrl
                            : userLure.GearItem?.ImageUrl ?? userLure.Lure?.ImageUrl,
                        isUserImage: !string.IsNullOrWhiteSpace(userLure.ImageUrl), selectedCommand);
                    break;
                case UserBait userBait:
                    // Baits and flies pass no colours and fall back straight from the user's
                    // ImageUrl to the catalogue item's.
                    InitializeFields(userBait.Id.GetValueOrDefault(), GearType.Baits, userBait.GetDisplayName(false), 
                        userBait.GetDisplayDescription(), null, null, string.IsNullOrWhiteSpace(userBait.ImageUrl) ? userBait.Bait?.ImageUrl : userBait.ImageUrl,
                        !string.IsNullOrWhiteSpace(userBait.ImageUrl), selectedCommand);
                    break;
                case UserFly userFly:
                    InitializeFields(userFly.Id.GetValueOrDefault(), GearType.Flies, userFly.GetDisplayName(includeBrand: false, categoryFallback: false),
                        userFly.GetDisplayDescription(), null, null, string.IsNullOrWhiteSpace(userFly.ImageUrl) ? userFly.Fly?.ImageUrl : userFly.ImageUrl,
                        !string.IsNullOrWhiteSpace(userFly.ImageUrl), selectedCommand);
                    break;
                default:
                    // Any other UserGear subtype throws here, before UserGear is assigned.
                    throw new ArgumentException("Invalid type", nameof(userGear));
            }

            UserGear = userGear;
        }

        private void InitializeFields(long recordId, GearType gearType, string name, string description, string primaryHexColor, string secondaryHexColor,
            string? imageUrl, bool isUserImage, ICommand itemSelectedCommand)
        {
            RecordId = recordId;
            
            // Rejects RodCombos; the constructor itself only passes Lures, Baits or Flies.
            if (gearType == GearType.RodCombos)
                throw new ArgumentException($"Cannot user GearType.RodCombos as gearType for a tackle cell -- use literally any other value on that enum");
            GearType = gearType;
            
            Name = name;
            Description = description;
            PrimaryColorHex = primaryHexColor;
            SecondaryColorHex = secondaryHexColor;
            
            ItemSelectedCommand = itemSelectedCommand;
            InitializeImage(imageUrl, isUserImage);
        }

        public void InitializeImage(string? imageUrl, bool isUserImage)
        {
            // A null or blank URL leaves ImageData as it was, which is null on first use.
            if (!string.IsNullOrWhiteSpace(imageUrl))
            {
                _imageDownloadCts?.Cancel();
                _imageDownloadCts?.Dispose();
                _imageDownloadCts = new CancellationTokenSource();
                // Stores a deferred loader rather than bytes; isUserImage picks ImageUrlType.User
                // for the user's own photo, otherwise Zaldevan.
                ImageData = _mediaService.GetPhotoStream(isUserImage ? ImageUrlType.User : ImageUrlType.Zaldevan, imageUrl);
            }
        }

        public UserGear UserGear { get; private set; }
        /// <summary>
        /// Null until InitializeImage gets a usable URL; the caller supplies the cancellation token
        /// when invoking it.
        /// </summary>
        public Func<CancellationToken, Task<System.IO.Stream>>? ImageData { get; private set; }
        public string? PrimaryColorHex { get; private set; }
        public string? SecondaryColorHex { get; private set; }
        public string? Description { get; private set; }
        public string? Name { get; private set; }
        public ICommand ItemSelectedCommand { get; private set; } 
        public long RecordId { get; private set; }
        public GearType GearType { get; private set; }
        public string Category 
        { 
            get
            {
                // Computed from the stored UserGear on each read; a bait in category "Live" gives
                // "Live Bait". The lure and bait paths expect their Lure or Bait and its
                // GearCategory to be present, while a fly with no category yields null.
                switch (UserGear)
                {
                    case UserLure userLure:
                        return userLure.Lure.GearCategory.Name;
                    case UserBait userBait:
                        return $"{userBait.Bait.GearCategory.Name} Bait";
                    case UserFly userFly:
                        return userFly.Fly.GearCategory?.Name;
                    default:
                        return string.Empty;
                }
            }
        }

        private readonly MediaService _mediaService = Mvx.IoCProvider.Resolve<MediaService>();
        private CancellationTokenSource _imageDownloadCts = null;
        
        /// <summary>
        /// The download token is cancelled, disposed and cleared only when the view is finishing.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            if (viewFinishing)
            {
                _imageDownloadCts?.Cancel();
                _imageDownloadCts?.Dispose();
                _imageDownloadCts = null;
            }

            base.ViewDestroy(viewFinishing);
        }
    }
}
