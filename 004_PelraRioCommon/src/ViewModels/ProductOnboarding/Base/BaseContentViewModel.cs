/*
 * Base for text-only onboarding pages with a header, details and a call-to-action button. The
 * button is shown by default and reads "Continue". Unless OnCallToActionCommand is overridden, it
 * advances to the next queued page.
 */
using System.Drawing;
using System.Threading.Tasks;
using MvvmCross.Commands;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Base
{
    public abstract class BaseContentViewModel : BaseProductOnboardingViewModel
    {
        public abstract string HeaderText { get; }
        public abstract string DetailsText { get; }
        public virtual string CallToActionButtonText => "Continue";
        public virtual bool ShowCallToActionButton => true;
        public virtual Color CallToActionButtonTextColor => Color.Black;
        
        protected virtual Task OnCallToActionCommand() => NavigateToNextPage();
        public IMvxAsyncCommand CallToActionCommand => new MvxAsyncCommand(OnCallToActionCommand);
    }
}
