/*
 * Request shapes for Stripe purchases: each carries a token string plus what it buys, whether a
 * pricing plan, a pack, a bundle with a shipping address, or a subscription.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class StripePurchaseModel
    {
        public string PricingPlan { get; set; }
        /// <summary>
        /// These Guids are nullable, so either may be left out; the pack, bundle and subscription
        /// forms use non-nullable Guids.
        /// </summary>
        public Guid? SubscriptionProductId { get; set; }
        public string StripeTokenString { get; set; }
        public Guid? ZaldevanSubscriptionId { get; set; }
    }

    public class StripePackPurchaseModel
    {
        public string StripeTokenString { get; set; }
        public Guid PackProductId { get; set; }
    }

    public class StripeProductPurchaseModel
    {
        public string StripeTokenString { get; set; }
        public Guid BundleProductId { get; set; }
        public ShippingAddress ShippingAddress { get; set; }
    }

    public class StripeSubscriptionPurchaseModel
    {
        public string StripeTokenString { get; set; }
        public Guid SubscriptionProductId { get; set; }
    }

    /// <summary>
    /// Address fields carry no validation attributes, so any of them may be null.
    /// </summary>
    public class ShippingAddress
    {
        public string Name { get; set; }
        public string Line1 { get; set; }
        public string Line2 { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
    }
}
