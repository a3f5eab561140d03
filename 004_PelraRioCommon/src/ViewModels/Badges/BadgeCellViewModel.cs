/*
 * Wraps one earned user badge for display in a badge list and opens its detail page when tapped.
 * The constructor resolves the navigation service from the IoC container and rejects a null badge,
 * so every property can read the badge without null checks. The name, accent colour and icon
 * resource name are read through from the badge each time they are accessed. Tapping builds a
 * one-badge bundle themed for the badge's brand and navigates to BadgeEarnedViewModel with it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using PelraRio.Common.Models.Domain.ThemedExperiences;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Style;
using PelraRio.Domain;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;

namespace PelraRio.Common.ViewModels.Badges
{
    public class BadgeCellViewModelShim
    {
        /// <summary>
        /// Holds a single badge cell view model in a settable property.
        /// </summary>
        public BadgeCellViewModel Item { get; set; }
    }

    public partial class BadgeCellViewModel
    {
        protected readonly IMvxNavigationService NavigationService;

        /// <summary>
        /// Resolved from the IoC container on every read, so it always reflects the currently
        /// registered app palette's default page palette.
        /// </summary>
        public virtual IPageColorPalette ColorPalette => Mvx.IoCProvider.Resolve<IAppColorPalette>().DefaultPagePalette;

        public BadgeCellViewModel(UserBadge userBadge)
        {
            NavigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
            UserBadge = userBadge ?? throw new ArgumentNullException(nameof(userBadge));
        }

        public UserBadge UserBadge { get; }

        public string Name => UserBadge.Name;

        /// <summary>
        /// Builds an embedded resource name from the badge's icon name, so an icon named X resolves
        /// to PelraRio.Forms.Resources.Images.X.png.
        /// </summary>
        public string IconName => $"PelraRio.Forms.Resources.Images.{UserBadge.IconName}.png";

        /// <summary>
        /// A new command instance is created on every read of this property.
        /// </summary>
        public IMvxAsyncCommand ShowItemCommand => new MvxAsyncCommand(ShowItem);

        public Color AccentColor => UserBadge.AccentColor;

        /// <summary>
        /// Sends a dictionary with exactly one entry, this badge mapped to its brand's themed
        /// experience data, and returns the bool result the badge-earned page closes with.
        /// </summary>
        private async Task<bool> ShowItem()
        {
            var bundle = new BadgeEarnedBundle(new Dictionary<UserBadge, ThemedExperienceData>
            {
                [UserBadge] = ThemedExperienceData.ThemedExperienceForBrand(UserBadge.Brand)
            }, false);

            return await NavigationService.Navigate<BadgeEarnedViewModel, BadgeEarnedBundle>(bundle);
        }
    }
}
