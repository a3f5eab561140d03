/*
 * A plan's string id, decimal price, billing interval and optional trial length in days.
 */
using JalvoTro.Shared.Enums;

namespace JalvoTro.Web.Api.Models.InAppPurchases
{
    public class StripePlanModel
    {
        public string Id { get; set; }

        public decimal Price { get; set; }

        public BillingInterval Interval { get; set; }

        public long? TrialPeriodDays { get; set; }

    }
}
