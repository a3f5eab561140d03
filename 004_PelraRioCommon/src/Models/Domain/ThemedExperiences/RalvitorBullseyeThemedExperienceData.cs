namespace PelraRio.Common.Models.Domain.ThemedExperiences
{
    /// <summary>
    /// Bullseye onboarding for the Ralvitor bullseye: the Bullseye steps with Ralvitor's logo and
    /// button image.
    /// </summary>
    public class RalvitorBullseyeThemedExperienceData : BullseyeThemedExperienceData
    {
        public override string BrandName => "Ralvitor";
        public override string BadgeEarnedBackgroundImageName => BackgroundImageViewName;
        public override string BrandAccentColor => "#F9B626";
        public override string HeaderImageViewName => "ralvitor_logo";
        public override string ContentTextColor => "#ffffff";
        public override string BullseyeImage => "ralvitor_bullseye";
    }
}
