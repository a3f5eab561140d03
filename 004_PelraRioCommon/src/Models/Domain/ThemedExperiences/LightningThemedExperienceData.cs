/*
 * Supplies fixed theme values for the Lightning experience and picks which onboarding view model
 * types to show, in order, based on how onboarding was reached. Early exit is refused for every
 * source, and only deep-link and item-added sources get a stack; any other source throws.
 */
using System;
using PelraRio.Common.ViewModels.ProductOnboarding.Lightning;

namespace PelraRio.Common.Models.Domain.ThemedExperiences
{
    public class LightningThemedExperienceData : ThemedExperienceData
    {
        public override String BrandName => "Lightning";

        public override String BackgroundImageViewName => "lightning_bg_img";

        /// <summary>
        /// Reuses the main background name, so changing BackgroundImageViewName changes the badge
        /// background too.
        /// </summary>
        public override String BadgeEarnedBackgroundImageName => BackgroundImageViewName;

        public override String BrandAccentColor => "#006EC7";

        public override String HeaderImageViewName => "lightning_logo";

        public override String OnboardingProductTitle => "Kayak";

        public override String ContentTextColor => "#ffffff";

        public override bool ShouldOnboardingAllowEarlyExit(ThemedExperienceNavigationSource source) => false;

        /// <summary>
        /// A source without an arm here fails with NotImplementedException instead of returning an
        /// empty stack.
        /// </summary>
        public override Type[] GetOnboardingViewModelStackForOnboardingSource(ThemedExperienceNavigationSource source) =>
            source switch
            {
                ThemedExperienceNavigationSource.DeepLink => GetStackForDeepLink(),
                ThemedExperienceNavigationSource.ItemAdded => GetStackForItemAdded(),
                _ => throw new NotImplementedException($"Unable to handle {source} when create view model stack for onboarding")
            };

        private Type[] GetStackForDeepLink() =>
            new[]
            {
                typeof(LightningIntroVideoViewModel),
                typeof(LightningCarouselViewModel),
                typeof(LightningYouDidItViewModel),
                typeof(LightningRedeemRewardsViewModel)
            };

        /// <summary>
        /// Holds the same four view models as the deep-link stack, but LightningYouDidItViewModel
        /// moves to the front.
        /// </summary>
        private Type[] GetStackForItemAdded() =>
            new[]
            {
                typeof(LightningYouDidItViewModel),
                typeof(LightningIntroVideoViewModel),
                typeof(LightningCarouselViewModel),
                typeof(LightningRedeemRewardsViewModel)
            };
    }
}
