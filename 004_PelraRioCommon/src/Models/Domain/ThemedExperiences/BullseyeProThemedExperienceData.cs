/*
 * Bullseye Pro variant of the Zaldevan Bullseye theme; only the onboarding title and Bullseye
 * image name differ.
 */
namespace PelraRio.Common.Models.Domain.ThemedExperiences
{
    public class BullseyeProThemedExperienceData : ZaldevanBullseyeThemedExperienceData
    {
        public override string OnboardingProductTitle => "Bullseye Pro";
        public override string BullseyeImage => "bullseye_pro";
    }
}
