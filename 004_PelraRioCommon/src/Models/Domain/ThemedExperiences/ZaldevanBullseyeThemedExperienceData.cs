/*
 * Zaldevan-branded Bullseye theme: supplies brand name, colors, logo and badge background, and
 * restates the base's background, title, view model stack and early-exit rule with identical
 * values.
 */
using System;
using PelraRio.Common.ViewModels.ProductOnboarding.Bullseye;

namespace PelraRio.Common.Models.Domain.ThemedExperiences
{
    public class ZaldevanBullseyeThemedExperienceData : BullseyeThemedExperienceData
    {
        public override string BrandName => "ZALDEVAN";
        /// <summary>
        /// Same background, title, stack and early exit as BullseyeThemedExperienceData, so
        /// changing the base alone will not change this class or BullseyeProThemedExperienceData,
        /// which inherits these overrides.
        /// </summary>
        public override string BackgroundImageViewName => "bullseye_onboarding_bg";
        public override string BadgeEarnedBackgroundImageName => "zaldevan_badge_bg";
        public override string BrandAccentColor => "#F9B626";
        public override string HeaderImageViewName => "ZaldevanLogo";
        public override string OnboardingProductTitle => "Bullseye";
        public override string ContentTextColor => "#ffffff";
        public override string BullseyeImage => "Bullseye";

        /// <summary>
        /// Returns a new array on each call, so a caller may alter it without affecting other
        /// callers.
        /// </summary>
        public override Type[] GetOnboardingViewModelStackForOnboardingSource(ThemedExperienceNavigationSource source) => new[]
        {
            typeof(BullseyePairedViewModel),
            typeof(BullseyeSingleClickViewModel),
            typeof(BullseyeDataCaptureViewModel),
            typeof(BullseyeDoubleClickViewModel),
            typeof(BullseyeBullseyeWaypointViewModel),
            typeof(BullseyeEditWaypointViewModel),
            typeof(BullseyeYouGotItViewModel),
            typeof(BullseyeTapAndHoldViewModel),
            typeof(BullseyeEmptyGearChangeWaypointViewModel),
            typeof(BullseyePopulatedGearChangeWaypointViewModel),
            typeof(BullseyeStartFishingViewModel)
        };

        public override bool ShouldOnboardingAllowEarlyExit(ThemedExperienceNavigationSource source) => true;
    }
}
