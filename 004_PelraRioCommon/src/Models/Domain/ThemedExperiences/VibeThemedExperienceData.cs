using System;
using PelraRio.Common.ViewModels.ProductOnboarding.VibeKayak;

namespace PelraRio.Common.Models.Domain.ThemedExperiences
{
    /// <summary>
    /// Kayak onboarding that cannot be skipped; a deep link starts with the intro video, an added
    /// item with the success screen.
    /// </summary>
    public class VibeThemedExperienceData : ThemedExperienceData
    {
        public override string BrandName => "Vibe";
        public override string BackgroundImageViewName => "vibe_onboarding_bg";
        public override string BadgeEarnedBackgroundImageName => BackgroundImageViewName;
        public override string BrandAccentColor => "#F9B626";
        public override string HeaderImageViewName => "zaldevan_vibe_logo";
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
                    typeof(VibeKayakIntroVideoViewModel),
                    typeof(VibeKayakCarouselViewModel),
                    typeof(VibeKayakYouDidItViewModel),
                    typeof(VibeKayakRedeemRewardsViewModel)
                },
                ThemedExperienceNavigationSource.ItemAdded => new[]
                {
                    typeof(VibeKayakYouDidItViewModel),
                    typeof(VibeKayakIntroVideoViewModel),
                    typeof(VibeKayakCarouselViewModel),
                    typeof(VibeKayakRedeemRewardsViewModel)
                },
                _ => throw new NotImplementedException($"Unable to handle {source} when create view model stack for onboarding")
            };
    }
}
