/*
 * Verifies a Play purchase by sending its product id and purchase token to the backend's
 * VerifyPurchase call.
 */
using System.Threading.Tasks;
using JalvoTro.Web.Api.Models;
using MvvmCross;
using Plugin.InAppBilling;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Providers;
using PelraRio.Common.Services.Api;

namespace LorveNex.Droid.Plugins
{
    /// <summary>
    /// Google Play billing: a purchase counts once the backend has verified its token.
    /// </summary>
    public class IapHelperDroid : IapHelperBase
    {
        public override string ManageSubscriptionsUrl => "https://play.google.com/store/account/subscriptions";

        public override async Task<bool> VerifyPurchase(InAppBillingPurchase purchase, MapSubscription mapSubscription)
        {
            // ApiService is resolved from the IoC container on every call, not held.
            var result = await Mvx.IoCProvider.Resolve<ApiService>().VerifyPurchase(new GoogleSubscriptionPurchaseModel
            {
                GoogleSubscriptionId = purchase.ProductId,
                GooglePurchaseToken = purchase.PurchaseToken,
            });
            // Only the Success flag counts; exceptions from the call propagate to the caller.
            return result.Success;
        }
    }
}
