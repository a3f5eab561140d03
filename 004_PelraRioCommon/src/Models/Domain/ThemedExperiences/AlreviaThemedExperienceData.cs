/*
 * Themed onboarding settings for the Alrevia brand: fixed colors, image names and titles, plus the
 * ordered list of view model types the onboarding walks through, chosen by how the user arrived.
 */
using System;
using PelraRio.Common.ViewModels.ProductOnboarding.Alrevia;

namespace PelraRio.Common.Models.Domain.ThemedExperiences
{
    public class AlreviaThemedExperienceData : ThemedExperienceData
    {
        public override string BrandName => "Alrevia";
        public override string BackgroundImageViewName => "alrevia_bg";
        /// <summary>
        /// The badge-earned screen reuses the main background image rather than a separate asset.
        /// </summary>
        public override string BadgeEarnedBackgroundImageName => BackgroundImageViewName;
        public override string BrandAccentColor => "#FFB600";
        public override string HeaderImageViewName => "alrevia_logo";
        public override string OnboardingProductTitle => "Lure";
        /// <summary>
        /// Onboarding for this brand can never be exited early, whatever the navigation source.
        /// </summary>
        public override bool ShouldOnboardingAllowEarlyExit(ThemedExperienceNavigationSource source) => false;
        public override string ContentTextColor => "#FFFFFF";

        public override Type[] GetOnboardingViewModelStackForOnboardingSource(ThemedExperienceNavigationSource source)
        {
            switch (source)
            {
                case ThemedExperienceNavigationSource.DeepLink:
                    return GetDeepLinkStack();
                case ThemedExperienceNavigationSource.ItemAdded:
                    return GetStackForAddedGear();
                case ThemedExperienceNavigationSource.MySettings:
                // MySettings, and any source not listed, throws NotImplementedException, so
                // callers must only request a stack for DeepLink or ItemAdded.
                default:
                    throw new NotImplementedException($"Unable to handle {source} when create view model stack for onboarding");
            }
        }
        
        private Type[] GetDeepLinkStack() => new[]
        {
            typeof(AlreviaIntroVideoViewModel),
            typeof(AlreviaCarouselViewModel),
            typeof(AlreviaYouDidItViewModel),
            typeof(AlreviaRedeemRewardsViewModel)
        };
        
        /// <summary>
        /// Same four screens as the deep link stack, but the success screen comes first, moving the
        /// intro video and carousel after it.
        /// </summary>
        private Type[] GetStackForAddedGear() => new[]
        {
            typeof(AlreviaYouDidItViewModel),
            typeof(AlreviaIntroVideoViewModel),
            typeof(AlreviaCarouselViewModel),
            typeof(AlreviaRedeemRewardsViewModel)
        };
    }
}
