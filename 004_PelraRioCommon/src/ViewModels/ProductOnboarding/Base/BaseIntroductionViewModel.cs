/*
 * Base for the first onboarding page. Its header puts the bundle's brand and product names on one
 * line above "has been detected!", so it reads BrandOnboardingData and needs Prepare to have run.
 * The button defaults to "Learn How" and advances to the next queued page, and subclasses must
 * supply only its text color.
 */
using System.Drawing;
using System.Threading.Tasks;
using PelraRio.Common.Providers;
using MvvmCross.Commands;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Base
{
    public abstract class BaseIntroductionViewModel : BaseProductOnboardingViewModel
    {
        public abstract Color CallToActionButtonTextColor { get; }
        public virtual string HeaderText => $"{BrandOnboardingData.BrandName} {BrandOnboardingData.ProductName}\nhas been detected!";
        public virtual string ContentText => "Gain insights on water and weather conditions with the press of a button. Research, record and relive your time on the water.";
        public virtual string CallToActionButtonText => "Learn How";
        
        protected virtual Task OnCallToActionCommand() => NavigateToNextPage();
        public IMvxAsyncCommand CallToActionCommand => new MvxAsyncCommand(OnCallToActionCommand);
    }
}
