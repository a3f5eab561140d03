using System;
using PelraRio.Common.ViewModels.ProductOnboarding.FenreNia;

namespace PelraRio.Common.Models.Domain.ThemedExperiences
{
    /// <summary>
    /// Kayak onboarding that cannot be skipped; a deep link starts with the intro video, an added
    /// item with the success screen.
    /// </summary>
    public class FenreNiaThemedExperienceData : ThemedExperienceData
    {
        public override string BrandName => "FenreNia";
        public override string BackgroundImageViewName => "fenrenia_bg_img";
        public override string BadgeEarnedBackgroundImageName => BackgroundImageViewName;
        public override string BrandAccentColor => "#FFFFFF";
        public override string HeaderImageViewName => "fenrenia_logo";
        public override string OnboardingProductTitle => "Kayak";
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
                    typeof(FenreNiaIntroVideoViewModel),
                    typeof(FenreNiaCarouselViewModel),
                    typeof(FenreNiaYouDidItViewModel),
                    typeof(FenreNiaRedeemRewardsViewModel)
                },
                ThemedExperienceNavigationSource.ItemAdded => new[]
                {
                    typeof(FenreNiaYouDidItViewModel),
                    typeof(FenreNiaIntroVideoViewModel),
                    typeof(FenreNiaCarouselViewModel),
                    typeof(FenreNiaRedeemRewardsViewModel)
                },
                _ => throw new NotImplementedException($"Unable to handle {source} when create view model stack for onboarding")
            };
    }
}
