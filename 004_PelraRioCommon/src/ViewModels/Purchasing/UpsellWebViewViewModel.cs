/*
 * Shows a web page promoting the subscription, with a Loading flag for the page load. Its command
 * closes this screen first and then opens the purchase screen, preselected to annual billing.
 */
using System.Threading.Tasks;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.Navigation.Bundles;
using MvvmCross.Commands;

namespace PelraRio.Common.ViewModels.Purchasing
{
    public class UpsellWebViewViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts true and is expected to be cleared by the view once the page has loaded.
        /// </summary>
        bool _loading = true;

        public string Title => "ZALDEVAN PRO";
        public string UpsellURL => "https://www.fishing-maps.example/pro-app";
        public bool Loading {
            get { return _loading; }
            set {
                SetProperty(ref _loading, value);
            }
        }
        public IMvxAsyncCommand ShowPurchaseSubscriptionCommand => new MvxAsyncCommand(ShowPurchaseSubscription);

        private async Task ShowPurchaseSubscription() {
            await CloseAsync();

            // Because the bundle passes Annually, the purchase command on the next screen is
            // enabled immediately.
            await ShowViewModelAsync<PurchaseSubscriptionViewModel, PurchaseSubscriptionBundle>(
                new PurchaseSubscriptionBundle(SubscriptionBillingFrequency.Annually));
        }
    }
}
