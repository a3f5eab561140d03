/*
 * Gives derived onboarding view models typed access to the shared onboarding bundle; the `as` cast
 * yields null when the bundle is another type.
 */
using PelraRio.Common.Models.Navigation.Bundles;
using MvvmCross;
using MvvmCross.ViewModels;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Bullseye
{
    public abstract class BullseyeBaseOnboardingViewModel : BaseProductOnboardingViewModel
    {
        public BullseyeOnboardingBundle BullseyeOnboardingData => BrandOnboardingData as BullseyeOnboardingBundle;
    }
}
