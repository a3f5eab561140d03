/*
 * View model for a profile picture, built on ImageViewModelBase, that supplies oval 1:1 crop
 * settings plus border and badge state derived from the pro and live flags. The HasPro and IsLive
 * setters raise changes for HasProAndIsLive and BorderColor, and EnableLiveBadge raises
 * IsLiveBadgeVisible, so bound views refresh those derived values. The constructor decides whether
 * the picture belongs to the logged-in user. For another user's pro profile picture, it also
 * creates a command that navigates to UpsellWebViewViewModel.
 */
using System;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross;
using System.Drawing;
using Stormlion.ImageCropper;
using PelraRio.Common.Style;
using PelraRio.Common.ViewModels.Purchasing;

namespace PelraRio.Common.ViewModels.Profile
{
    public class ProfileImageViewModel : ImageViewModelBase
    {
        /// <summary>
        /// Resolved from the IoC container when the instance is created, and used only by the
        /// upsell command.
        /// </summary>
        private readonly IMvxNavigationService NavigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
        private bool _hasPro;
        private bool _isLive;
        private bool _enableLiveBadge = true;

        public virtual IPageColorPalette ColorPalette => Mvx.IoCProvider.Resolve<IAppColorPalette>().DefaultPagePalette;
        public ProfileImageType ProfileImageType { get; }
        public IMvxAsyncCommand? ProfilePhotoSelectedCommand { get; set; }
        public IMvxAsyncCommand? SubscriptionUpsellCommand { get; }

        public bool HasProAndIsLive => IsLive && HasPro;
        public bool IsSelf { get; }
        public bool HasPro
        {
            get => _hasPro;
            set
            {
                SetProperty(ref _hasPro, value);
                RaisePropertyChanged(() => HasProAndIsLive);
                RaisePropertyChanged(() => BorderColor);
            }
        }

        public bool IsLive
        {
            get => _isLive;
            set
            {
                SetProperty(ref _isLive, value);
                RaisePropertyChanged(() => HasProAndIsLive);
                RaisePropertyChanged(() => BorderColor);
            }
        }

        public bool EnableLiveBadge
        {
            get => _enableLiveBadge;
            set
            {
                SetProperty(ref _enableLiveBadge, value);
                RaisePropertyChanged(() => IsLiveBadgeVisible);
            }
        }

        /// <summary>
        /// The badge needs both a live user and a badge that has not been switched off;
        /// EnableLiveBadge starts as true.
        /// </summary>
        public bool IsLiveBadgeVisible => IsLive && EnableLiveBadge;

        /// <summary>
        /// Live wins over pro: a live pro user gets LiveColor, a pro user who is not live gets
        /// ZaldevanProColor, and everyone else gets BackgroundColor, so the border blends in.
        /// </summary>
        public Color BorderColor => IsLive ? ColorPalette.LiveColor : HasPro ? ColorPalette.ZaldevanProColor : ColorPalette.BackgroundColor;

        protected override string ImageDisplayName => "Profile Image";
        protected override ImageCropper.CropShapeType CropShape => ImageCropper.CropShapeType.Oval;
        protected override int CropAspectRatioX => 1;
        protected override int CropAspectRatioY => 1;

        public ProfileImageViewModel(Guid userId, string? imageName, bool allowEdit, ProfileImageType profileImageType, bool hasPro, string? liveTripUrl = null, IMvxAsyncCommand? profilePhotoSelectedCommand = null, IActiveViewModel activeViewModel = null) 
            : base(userId, imageName, allowEdit, activeViewModel)
        {
            // new Guid(string) throws if LoginManager.UserId is null or not in a GUID format;
            // otherwise IsSelf compares it with the UserId held by the base class.
            IsSelf = UserId == new Guid(LoginManager.UserId);
            // Any non-blank live trip URL marks the user as live; the URL itself is not stored.
            IsLive = !string.IsNullOrWhiteSpace(liveTripUrl);
            ProfilePhotoSelectedCommand = profilePhotoSelectedCommand;
            ProfileImageType = profileImageType;
            HasPro = hasPro;
            // The upsell is offered only for someone else's user-profile picture when that user
            // has pro; in every other case SubscriptionUpsellCommand stays null.
            if (!IsSelf && HasPro && ProfileImageType == ProfileImageType.UserProfile)
            {
                SubscriptionUpsellCommand = new MvxAsyncCommand(async () =>
                {
                    await NavigationService.Navigate<UpsellWebViewViewModel>();
                });
            }
        }
    }
}
