/*
 * Describes a checkout offer as a product type string plus three detail blocks, for subscription,
 * bundle and pack, each a reference that stays null unless assigned.
 */
using JalvoTro.Shared.Enums;
using System;

namespace JalvoTro.Web.Api.Models
{
    public class CheckoutModel
    {
        public string ProductType { get; set; }

        public SubscriptionCheckoutModel Subscription { get; set; }

        public BundleCheckoutModel Bundle { get; set; }

        public PackCheckoutModel Pack { get; set; }
    }

    public class PackCheckoutModel
    {
        public Guid PackProductId { get; set; }
        public string PackName { get; set; }
        public string PackCaption { get; set; }
        public string PackDescription { get; set; }
        /// <summary>
        /// Prices use decimal, which keeps exact base-ten amounts such as 9.99 without binary
        /// rounding.
        /// </summary>
        public decimal PackPrice { get; set; }
        public Guid PackId { get; set; }
    }

    /// <summary>
    /// Holds monthly and yearly options side by side, each with its own id, price per month, price
    /// per year and a trial period held as a long.
    /// </summary>
    public class SubscriptionCheckoutModel
    {
        
        /// <summary>
        /// BillingInterval is a free string; no enum limits its values.
        /// </summary>
        public string BillingInterval { get; set; }

        public string SubscriptionName { get; set; }

        public string AnnualSavingsMessage { get; set; }

        public Guid MonthlyId { get; set; }

        public decimal MonthlyPerMonthPrice { get; set; }

        public decimal MonthlyPerYearPrice { get; set; }

        public long MonthlyTrialPeriod { get; set; }

        public Guid YearlyId { get; set; }

        public decimal YearlyPerMonthPrice { get; set; }
        
        public decimal YearlyPerYearPrice { get; set; }

        public long YearlyTrialPeriod { get; set; }
    }
    
    /// <summary>
    /// Carries a one-time price and a renewal price together with a billing interval string.
    /// </summary>
    public class BundleCheckoutModel
    {
        public Guid BundleId { get; set; }
        public string BundleName { get; set; }
        public string BundleCaption { get; set; }
        public string BundleDescription { get; set; }
        public decimal BundlePrice { get; set; }
        public decimal RenewalPrice { get; set; }
        public string BillingInterval { get; set; }
    }


    
}
