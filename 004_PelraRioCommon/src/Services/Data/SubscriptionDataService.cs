/*
 * Works out the user's map subscription as a set of flags, preferring the remote API and falling
 * back to a locally stored copy. GetSubscription returns the cache straight away when the device
 * is offline or the API call fails. Otherwise it derives the flags from the product names, takes
 * the latest end date, and writes both to the repository through StoreSubscriptionInCache.
 * GetCachedSubscription and IsSubscriptionPurchased read that same stored record back.
 */
using System.Linq;
using System.Threading.Tasks;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Services.Api;
using PelraRio.LocalStorage.Repository;
using MvvmCross;
using Plugin.Connectivity;

namespace PelraRio.Common.Services.Data
{
    public class SubscriptionDataService
    {
        private readonly ApiService _apiService = Mvx.IoCProvider.Resolve<ApiService>();
        private readonly SubscriptionRepository _subscriptionRepository = Mvx.IoCProvider.Resolve<SubscriptionRepository>();

        public async Task<(MapSubscription, System.DateTimeOffset?)> GetSubscription()
        {
            // Offline, no API call is made and the stored value is returned.
            if (!CrossConnectivity.Current.IsConnected) return GetCachedSubscription();

            var getSubscriptionsResult = await _apiService.GetSubscriptions();
            if (getSubscriptionsResult.Failure)
            {
                LoggingService.LogServiceResult(getSubscriptionsResult, "Error getting subscriptions from api, trying cache");
                return GetCachedSubscription();
            }
            // Without any subscriptions from the API, the result stays None with no expiration
            // date.
            var subscription = MapSubscription.None;
            System.DateTimeOffset? expirationDate = null;

            var subscriptions = getSubscriptionsResult.Payload;
            if (subscriptions?.Any() == true)
            {
                var subscriptionNames = subscriptions.Select(s => s.SubscriptionProductName).ToList();
                if (subscriptionNames.Any(n => n.Contains("ANGLR PRO")))
                    subscription = MapSubscription.ZaldevanPro | MapSubscription.Yearly; // Only Anglr Pro First time release is yearly
                // Tier checks run in order of precedence (Pioneer or Premium, then Salt, then
                // Fresh), and a match replaces the value set so far. For example, the names
                // "Saltwater Yearly" and "Freshwater Monthly" give Saltwater and then add Yearly.
                if (subscriptionNames.Any(n => n.Contains("Pioneer") || n.Contains("Premium")))
                    subscription = MapSubscription.Elite;
                else if (subscriptionNames.Any(n => n.Contains("Salt")))
                    subscription = MapSubscription.Saltwater;
                else if (subscriptionNames.Any(n => n.Contains("Fresh")))
                    subscription = MapSubscription.Freshwater;

                // Billing period is OR-ed onto the tier, and Yearly takes precedence over Monthly.
                if (subscriptionNames.Any(n => n.Contains("Yearly")))
                    subscription |= MapSubscription.Yearly;
                else if(subscriptionNames.Any(n => n.Contains("Monthly")))
                    subscription |= MapSubscription.Monthly;

                // Trial is added only when the API returned exactly one subscription with that
                // processor id.
                if (subscriptions.Count == 1 && 
                    subscriptions.First().ProcessorSubscriptionId == "Anglr Premium New User Trial")
                    subscription |= MapSubscription.Trial;
                
                var expirationDates = subscriptions.Select(s => s.EndDate);
                // The latest end date among all subscriptions becomes the expiration date.
                expirationDate = expirationDates.Any() ? expirationDates.Max() : null;
            }

            if (subscription != MapSubscription.Any)
            {
                // A failed cache write is logged and swallowed, so the API result is still
                // returned.
                try
                {
                    StoreSubscriptionInCache(subscription, expirationDate);
                }
                catch (System.Exception e)
                {
                    LoggingService.LogException(e, "SubscriptionDataService failed to store subscription");
                }
            }

            return (subscription, expirationDate);
        }

        public void StoreSubscriptionInCache(MapSubscription subscription, System.DateTimeOffset? expirationDate)
        {
            // Flags are narrowed to a byte, so every stored flag value must fit in eight bits.
            // Only the clock ticks of the date are kept, so its offset is dropped.
            _subscriptionRepository.SaveSubscription((byte)subscription, expirationDate?.Ticks);
        }

        public (MapSubscription, System.DateTimeOffset?) GetCachedSubscription()
        {
            var localSubscription = _subscriptionRepository.GetActiveSubscription();
            var subscription = (MapSubscription)localSubscription.SubscriptionLevel;

            System.DateTimeOffset? expirationDate = null;
            if (localSubscription.ExpirationDate != null)
            {
                // The stored ticks are rebuilt with a zero offset, so a date saved with another
                // offset comes back with the same clock time but offset zero.
                expirationDate = new System.DateTimeOffset(localSubscription.ExpirationDate.Value, System.TimeSpan.Zero);
            }

            return (subscription, expirationDate);
        }

        public bool IsSubscriptionPurchased(MapSubscription subscription)
        {
            var storedSubscription = _subscriptionRepository.GetActiveSubscription();

            // The result is true when the requested flags share any bit with the stored level. For
            // example, stored Saltwater|Yearly and a query for Yearly gives true.
            return ((int)subscription & storedSubscription.SubscriptionLevel) != 0;
        }
    }
}
