using System;
using PelraRio.Common.ViewModels.ProductOnboarding.FenveTro;

namespace PelraRio.Common.Models.Domain.ThemedExperiences
{
    /// <summary>
    /// Rod onboarding that cannot be skipped; a deep link starts with the intro video, an added
    /// item with the success screen.
    /// </summary>
    public class ThirteenThemedExperienceData : ThemedExperienceData
    {
        public override string BrandName => "13 Fishing";
        public override string BackgroundImageViewName => "thirteen_bg_img";
        public override string BadgeEarnedBackgroundImageName => BackgroundImageViewName;
        public override string BrandAccentColor => "#000000";
        public override string HeaderImageViewName => "fenvetro_logo";
        public override string OnboardingProductTitle => "Rod";
        public override string ContentTextColor => "#FFFFFF";
        public override bool ShouldOnboardingAllowEarlyExit(ThemedExperienceNavigationSource source) => false;

        /// <summary>
        /// Only the deep link and added-item sources are supported; any other source throws.
        /// </summary>
        public override Type[] GetOnboardingViewModelStackForOnboardingSource(ThemedExperienceNavigationSource source) =>
            source switch
            {
                ThemedExperienceNavigationSource.DeepLink => new[]
                {
                    typeof(TfIntroVideoViewModel),
                    typeof(TfCarouselViewModel),
                    typeof(TfYouDidItViewModel),
                    typeof(TfRedeemRewardsViewModel)
                },
                ThemedExperienceNavigationSource.ItemAdded => new[]
                {
                    typeof(TfYouDidItViewModel),
                    typeof(TfIntroVideoViewModel),
                    typeof(TfCarouselViewModel),
                    typeof(TfRedeemRewardsViewModel)
                },
                _ => throw new NotImplementedException($"Unable to handle {source} when create view model stack for onboarding")
            };
    }
}
