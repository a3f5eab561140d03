using System;
using PelraRio.Domain.Gear;

namespace PelraRio.Common.Models.Domain.ThemedExperiences
{
    /// <summary>
    /// Look and onboarding steps of one brand's themed experience. Colours are hex strings and
    /// images are resource names.
    /// </summary>
    public abstract class ThemedExperienceData
    {
        public abstract string BrandName { get; }
        public abstract string BackgroundImageViewName { get; }
        public abstract string BadgeEarnedBackgroundImageName { get; }
        public abstract string BrandAccentColor { get; }
        public abstract string HeaderImageViewName { get; }
        public abstract string OnboardingProductTitle { get; }
        public abstract string ContentTextColor { get; }

        public abstract bool ShouldOnboardingAllowEarlyExit(ThemedExperienceNavigationSource source);

        /// <summary>
        /// View model types in the order the onboarding shows them for the given source.
        /// </summary>
        public abstract Type[] GetOnboardingViewModelStackForOnboardingSource(ThemedExperienceNavigationSource source);

        /// <summary>
        /// The theme for a badge brand, found by the brand names the badge service uses. Any other
        /// brand, and a missing one, gets the ZALDEVAN theme.
        /// </summary>
        public static ThemedExperienceData ThemedExperienceForBrand(Brand brand) => brand?.Name switch
        {
            "Vibe" => new VibeThemedExperienceData(),
            "13 Fishing" => new ThirteenThemedExperienceData(),
            "Lightning Kayaks" => new LightningThemedExperienceData(),
            "FenreNia" => new FenreNiaThemedExperienceData(),
            "Alrevia" => new AlreviaThemedExperienceData(),
            _ => new ZaldevanBullseyeThemedExperienceData()
        };
    }
}
