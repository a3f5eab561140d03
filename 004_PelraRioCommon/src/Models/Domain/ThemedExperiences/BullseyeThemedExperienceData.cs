/*
 * Shared theme base for Bullseye onboarding: sets the background image and title, leaves the
 * Bullseye image to subclasses, and returns one fixed eleven-step view model sequence.
 */
using System;
using PelraRio.Common.ViewModels.ProductOnboarding.Bullseye;

namespace PelraRio.Common.Models.Domain.ThemedExperiences
{
    public abstract class BullseyeThemedExperienceData : ThemedExperienceData
    {
        /// <summary>
        /// Each concrete subclass must name its Bullseye image.
        /// </summary>
        public abstract string BullseyeImage { get; }

        public override string BackgroundImageViewName => "bullseye_onboarding_bg";
        public override string OnboardingProductTitle => "Bullseye";

        /// <summary>
        /// The source argument is ignored, so every navigation source gets the same stack, in this
        /// order.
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
        /// <summary>
        /// Early exit is allowed from every source.
        /// </summary>
        public override bool ShouldOnboardingAllowEarlyExit(ThemedExperienceNavigationSource source) => true;
    }
}
