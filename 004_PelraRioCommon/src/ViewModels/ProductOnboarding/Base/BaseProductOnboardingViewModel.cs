/*
 * Shared base for the onboarding steps. Prepare stores the bundle, converts its two color strings
 * to Color values and sets IgnoreClicks on the devices service for the length of the flow. The
 * bundle carries a queue of page view models. NavigateToNextPage dequeues the next one and passes
 * the same bundle on, so all pages consume one shared queue. When the queue is empty, CloseAsync
 * clears IgnoreClicks and asks the presenter to close the modal host.
 */
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using PelraRio.Common.Models.Navigation;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Models.Navigation.PresentationHints;
using PelraRio.Common.ServiceDefinition.Devices;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Base
{
    public abstract class BaseProductOnboardingViewModel : ViewModelBase, IMvxViewModel<ProductOnboardingBundle>
    {
        public ProductOnboardingBundle BrandOnboardingData { get; private set; }
        public Color ContentTextColor { get; private set; }
        public Color BrandingAccentColor { get; private set; }
        public virtual bool ShowBackgroundImage => true;
        /// <summary>
        /// Reads the bundle, so it must not be queried before Prepare has run.
        /// </summary>
        public virtual bool ShowCloseButton => BrandOnboardingData.AllowEarlyExit;

        private readonly IDevicesService _devicesService = Mvx.IoCProvider.Resolve<IDevicesService>();

        public void Prepare(ProductOnboardingBundle parameter)
        {
            BrandOnboardingData = parameter;
            ContentTextColor = parameter.ContentTextColor.ToColor();
            BrandingAccentColor = BrandOnboardingData.BrandAccentColorHex.ToColor();
            
           _devicesService.IgnoreClicks = true;
        }

        protected virtual Task NavigateToNextPage()
        {
            if(BrandOnboardingData.ViewModels.Any()) {
                return NavigationService.Navigate(BrandOnboardingData.ViewModels.Dequeue(), BrandOnboardingData);
            }
            else return CloseAsync();
        }

        protected override Task CloseAsync()
        {
            _devicesService.IgnoreClicks = false;
            
            return NavigationService.ChangePresentation(new CloseModalHostHint(this));
        }
    }
}
