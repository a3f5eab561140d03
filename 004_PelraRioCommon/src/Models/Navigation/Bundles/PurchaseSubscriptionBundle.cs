using PelraRio.Common.Models.Enums;

namespace PelraRio.Common.Models.Navigation.Bundles
{
    /// <summary>
    /// Data needed for a ViewModel to navigate to the PurchaseSubscription View
    /// </summary>
    public class PurchaseSubscriptionBundle
    {
        /// <summary>
        /// Refer to <see cref="SubscriptionBillingFrequency"/>
        /// </summary>
        public SubscriptionBillingFrequency BillingFrequency { get; private set; }

        /// <summary>
        /// Chooses which billing frequency the purchase screen starts with.
        /// </summary>
        public PurchaseSubscriptionBundle(SubscriptionBillingFrequency billingFrequency)
        {
            BillingFrequency = billingFrequency;
        }
    }
}
