/*
 * Shows one brand's earned badges under a header image. MvvmCross calls Prepare with a Params
 * bundle first, which wraps the brand and its badges in a BadgeGroupItemViewModel. Initialize then
 * takes that brand's wide image URL, asks the MediaService to fetch it, and publishes the local
 * file path through HeaderImagePath.
 */
using JalvoTro.Shared.Enums;
using PelraRio.Common.ViewModels.Badges;
using PelraRio.Domain;
using PelraRio.Domain.Gear;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PelraRio.Common.Services.Media;
using MvvmCross;

namespace PelraRio.Common.ViewModels.Profile.Badges
{
    public partial class BrandBadgesEarnedViewModel : ViewModelBase, IMvxViewModel<BrandBadgesEarnedViewModel.Params>
    {
        private string _headerImagePath;
        private BadgeGroupItemViewModel _userBadgeViewModel;

        /// <summary>
        /// When the group, brand or name is null, the null-conditional chain yields null, and the
        /// concatenation still produces " Badges".
        /// </summary>
        public string Title => _userBadgeViewModel?.Brand?.Name?.ToUpper() + " Badges";

        public string HeaderImagePath { get => _headerImagePath; set => SetProperty(ref _headerImagePath, value); }

        public BadgeGroupItemViewModel UserBadgeViewModel { get => _userBadgeViewModel; set => SetProperty(ref _userBadgeViewModel, value); }

        public BrandBadgesEarnedViewModel() { }

        public void Prepare(Params parameter)
        {
            // Assigns the backing field directly, so no change notification is raised. Initialize
            // depends on this field being set here, because it dereferences Brand without a null
            // check.
            _userBadgeViewModel = new BadgeGroupItemViewModel(parameter.Brand, parameter.UserBadges);          
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            await LoadImage(_userBadgeViewModel.Brand.WideImageOnWhiteUrl, false);
        }

        public partial class Params
        {
            public Brand Brand { get; }
            public UserBadge[] UserBadges { get; }

            public Params(Brand brand, IEnumerable<UserBadge> userBadges)
            {
                Brand = brand;
                UserBadges = userBadges.SafeToArray();
            }
        }

        /// <summary>
        /// isUserImage picks the folder. True builds a path under the user data directory with no
        /// fetch. False first awaits the media service for the name, then points at the same name
        /// under the Anglr data directory. The fetch result is not inspected, so the path is set
        /// whatever the fetch returns.
        /// </summary>
        private async Task LoadImage(string headerImageName, bool isUserImage)
        {
            if (isUserImage)
            {
                HeaderImagePath = FileManager.GetUserDataPath() + "/" + headerImageName;
            }
            else
            {
                MediaService mediaService = Mvx.IoCProvider.Resolve<MediaService>();

                await mediaService.GetAnglrPhotoData(headerImageName, ZaldevanMediaType.None);

                HeaderImagePath = FileManager.GetAnglrDataPath() + "/" + headerImageName;
            }
        }
    }
}
