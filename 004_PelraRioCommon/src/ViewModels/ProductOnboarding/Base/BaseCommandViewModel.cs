/*
 * Base for onboarding pages that show a product image with a short instruction. Subclasses supply
 * the texts and decide whether the call-to-action button appears. The button runs
 * OnCallToActionCommand, which by default advances to the next queued page and can be overridden
 * to do something else first.
 */
using System.Drawing;
using System.Threading.Tasks;
using PelraRio.Common.Extensions;
using PelraRio.Common.ServiceDefinition.Devices;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Base
{
    public abstract class BaseCommandViewModel : BaseProductOnboardingViewModel
    {
        public abstract string ProductImageName { get; }
        public abstract string CommandText { get; }
        public abstract string DetailsText { get; }
        public virtual string CallToActionButtonText { get; }
        public abstract bool ShowCallToActionButton { get; }
        public virtual Color CallToActionButtonTextColor { get; }

        protected virtual Task OnCallToActionCommand() => NavigateToNextPage();
        public IMvxAsyncCommand CallToActionCommand => new MvxAsyncCommand(OnCallToActionCommand);
    }
}
