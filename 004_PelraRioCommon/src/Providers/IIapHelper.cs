/*
 * In-app subscription purchases: buy by product id, verify a purchase against a map subscription,
 * restore earlier purchases, and link to subscription management.
 */
using System.Threading.Tasks;
using PelraRio.Common.Models.Enums;
using Plugin.InAppBilling;

namespace PelraRio.Common.Providers
{
    public interface IIapHelper
    {
        string ManageSubscriptionsUrl { get; }
        Task<InAppBillingPurchase> PurchaseSubscription(string productId);
        Task<bool> VerifyPurchase(InAppBillingPurchase purchase, MapSubscription mapSubscription);
        Task<bool> RestorePurchases();
    }
}
