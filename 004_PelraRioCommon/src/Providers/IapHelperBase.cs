/*
 * Holds shared in-app subscription logic over the Plugin.InAppBilling current instance: buying a
 * subscription, and restoring purchases. Restoring keeps the newest purchase per product and
 * passes each one to a platform-specific verification. Each operation connects first and
 * disconnects in a finally block. Derived classes supply the verification and the
 * manage-subscriptions URL. MapSubscriptionHelper maps a store product id back to the enum value
 * whose annual or monthly id matches it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PelraRio.Common.Extensions;
using PelraRio.Common.Attributes;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Providers;
using PelraRio.Common.ServiceDefinition;
using Newtonsoft.Json;
using Plugin.InAppBilling;

namespace PelraRio.Common.Providers
{
    public abstract class IapHelperBase : IIapHelper
    {
        /// <summary>
        /// Connect and purchase errors propagate to the caller while disconnect still runs. The
        /// purchase is returned without verification.
        /// </summary>
        public virtual async Task<InAppBillingPurchase> PurchaseSubscription(string productId)
        {
            var iab = CrossInAppBilling.Current;
            InAppBillingPurchase purchase;

            try
            {
                await iab.ConnectAsync();
                purchase = await iab.PurchaseAsync(productId, ItemType.Subscription);
            }
            finally
            {
                await iab.DisconnectAsync();
            }

            return purchase;
        }

        public async Task<bool> RestorePurchases()
        {
            var iab = CrossInAppBilling.Current;

            // When the connection fails, false is returned without reaching the disconnect in the
            // finally block.
            var connected = await iab.ConnectAsync();

            if (!connected)
                return false;

            var restored = false;

            try
            {
                var purchases = await iab.GetPurchasesAsync(ItemType.Subscription);
                var latestPurchases = new Dictionary<string, InAppBillingPurchase>();

                foreach (var p in purchases)
                {
                    var id = p.ProductId;
                    // Only the newest transaction per product id is kept. For example, two
                    // purchases of one id at times 10 and 20 leave the one at 20.
                    if (!latestPurchases.ContainsKey(id) || (latestPurchases[id].TransactionDateUtc < p.TransactionDateUtc))
                    {
                        latestPurchases[id] = p;
                    }
                }

                if (latestPurchases.Any())
                {
                    foreach (var p in latestPurchases.Values)
                    {
                        var mapSubscription = MapSubscriptionHelper.GetMapSubscriptionById(p.ProductId);
                        // With |= the verification call is evaluated for every product, and
                        // restored stays true once any purchase verifies.
                        restored |= await VerifyPurchase(p, mapSubscription);
                    }

                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so restored keeps whatever the earlier
                // verifications set.
                LoggingService.LogException(e, "Error restoring purchases");
            }
            finally
            {
                await iab.DisconnectAsync();
            }

            return restored;
        }

        public abstract string ManageSubscriptionsUrl { get; }

        public abstract Task<bool> VerifyPurchase(InAppBillingPurchase purchase,
                                                  MapSubscription mapSubscription);
    }

    /// <summary>
    /// Carries the purchase that failed verification so handlers can inspect it alongside the
    /// message.
    /// </summary>
    public class VerifyPurchaseException : Exception
    {
        public InAppBillingPurchase Purchase { get; private set; }
        public VerifyPurchaseException(string message, InAppBillingPurchase purchase) : base(message)
        {
            Purchase = purchase;
        }
    }

    public static class MapSubscriptionHelper
    {
        /// <summary>
        /// Walks every enum value and skips values without subscription data. An id that matches
        /// neither the annual nor the monthly id of any value yields MapSubscription.None.
        /// </summary>
        public static MapSubscription GetMapSubscriptionById(string id)
        {
            foreach (MapSubscription mapType in Enum.GetValues(typeof(MapSubscription)))
            {
                var data = mapType.GetSubscriptionData();

                if (data == null)
                    continue;

                if (data.AnnualSubscriptionProductId == id || data.MonthlySubscriptionProductId == id)
                {
                    return mapType;
                }
            }

            return MapSubscription.None;
        }
    }
}
