/*
 * Where an onboarding flow was entered from. It selects the experience's view-model stack.
 */
namespace PelraRio.Common.Models.Domain.ThemedExperiences;

public enum ThemedExperienceNavigationSource
{
    DeepLink,
    ItemAdded,
    ItemConnected,
    MySettings,
}
