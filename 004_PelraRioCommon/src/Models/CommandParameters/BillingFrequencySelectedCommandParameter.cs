/*
 * Bundles the subscription item and the billing frequency the user picked into one command
 * argument, because a command receives only a single parameter; both values are fixed when the
 * object is built.
 */
using PelraRio.Common.Models.Enums;
using PelraRio.Common.ViewModels.Purchasing.ListItems;

namespace PelraRio.Common.Models.CommandParameters
{
    /// <summary>
    /// The billing option the user tapped on a subscription item.
    /// </summary>
    public class BillingFrequencySelectedCommandParameter
    {
        public MapSubscriptionItemViewModel Subscription { get; }
        public SubscriptionBillingFrequency BillingFrequency { get; }

        public BillingFrequencySelectedCommandParameter(MapSubscriptionItemViewModel subscription, SubscriptionBillingFrequency billingFrequency)
        {
            Subscription = subscription;
            BillingFrequency = billingFrequency;
        }
    }
}
