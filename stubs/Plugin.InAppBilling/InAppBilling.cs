// Stand-in for Plugin.InAppBilling: there is no store here, so billing answers unpaid. The store holds no
// purchases and a purchase attempt fails with BillingUnavailable, the error path the callers handle. Only a
// test's own call may put a purchase in Purchases; the store then reports it and a purchase of its product
// hands it back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    public enum ItemType
    {
        Subscription
    }

    public enum PurchaseState
    {
        Purchased
    }

    public enum PurchaseError
    {
        BillingUnavailable,
        UserCancelled
    }

    public class InAppBillingPurchase
    {
        public string Id { get; set; }
        public string ProductId { get; set; }
        public string PurchaseToken { get; set; }
        public PurchaseState State { get; set; }
        public string Payload { get; set; }
        public DateTime TransactionDateUtc { get; set; }
    }

    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(PurchaseError error, string message) : base(message) => PurchaseError = error;

        public PurchaseError PurchaseError { get; }
    }

    public interface IInAppBilling
    {
        Task<bool> ConnectAsync();
        Task DisconnectAsync();
        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType);
        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType);
    }

    public class StandInBilling : IInAppBilling
    {
        /// <summary>Filled only by a test's own call; empty otherwise.</summary>
        public List<InAppBillingPurchase> Purchases { get; } = new List<InAppBillingPurchase>();

        public Task<bool> ConnectAsync() => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType)
        {
            InAppBillingPurchase purchase;
            lock (Purchases) purchase = Purchases.FirstOrDefault(p => p.ProductId == productId);
            if (purchase == null)
                throw new InAppBillingPurchaseException(PurchaseError.BillingUnavailable, "No store is available on this device.");
            return Task.FromResult(purchase);
        }

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
        {
            lock (Purchases) return Task.FromResult<IEnumerable<InAppBillingPurchase>>(Purchases.ToList());
        }
    }

    public static class CrossInAppBilling
    {
        public static IInAppBilling Current { get; } = new StandInBilling();
    }
}
