
/*
 * Subscription billing periods, fixed at values 0 and 1.
 */
namespace PelraRio.Common.Models.Enums
{
    public enum SubscriptionBillingFrequency
    {
        Monthly = 0,
        Annually = 1,
    }
}
