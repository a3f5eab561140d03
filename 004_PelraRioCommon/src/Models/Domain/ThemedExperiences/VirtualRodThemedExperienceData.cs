using System;
using System.Linq;
using PelraRio.Common.ViewModels.ProductOnboarding.VirtualRod;

namespace PelraRio.Common.Models.Domain.ThemedExperiences
{
    /// <summary>
    /// Virtual rod onboarding. When the rod has just been added, the flow first waits for its
    /// button to connect; when the button connected on its own, the flow already holds the device
    /// and starts with picking the rod.
    /// </summary>
    public class VirtualRodThemedExperienceData : ThemedExperienceData
    {
        public override string BrandName => "ZALDEVAN";
        public override string BackgroundImageViewName => "bullseye_onboarding_bg";
        public override string BadgeEarnedBackgroundImageName => "zaldevan_badge_bg";
        public override string BrandAccentColor => "#5286ED";
        public override string HeaderImageViewName => "ZaldevanLogo";
        public override string OnboardingProductTitle => "Virtual Rod";
        public override string ContentTextColor => "#ffffff";
        public override bool ShouldOnboardingAllowEarlyExit(ThemedExperienceNavigationSource source) => true;

        public override Type[] GetOnboardingViewModelStackForOnboardingSource(ThemedExperienceNavigationSource source) =>
            source == ThemedExperienceNavigationSource.ItemConnected
                ? TutorialStack
                : new[] { typeof(VirtualRodConnectViewModel) }.Concat(TutorialStack).ToArray();

        private static Type[] TutorialStack => new[]
        {
            typeof(VirtualRodSelectRodViewModel),
            typeof(VirtualRodPairedViewModel),
            typeof(VirtualRodSingleClickViewModel),
            typeof(VirtualRodDataCaptureViewModel),
            typeof(VirtualRodDoubleClickViewModel),
            typeof(VirtualRodBullseyeWaypointViewModel),
            typeof(VirtualRodYouGotItViewModel),
            typeof(VirtualRodTapAndHoldViewModel),
            typeof(VirtualRodEmptyGearChangeViewModel),
            typeof(VirtualRodPopulatedGearChangeViewModel),
            typeof(VirtualRodStartFishingViewModel)
        };
    }
}
