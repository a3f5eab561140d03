/*
 * A subscription that offers both a monthly and a yearly plan, with a product id for each, the
 * selected billing interval and a text message about annual savings.
 */
using System;
using JalvoTro.Shared.Enums;

namespace JalvoTro.Web.Api.Models.InAppPurchases
{
    public class SubscriptionProductModel : BaseProductModel
    {
        public BillingInterval SelectedBillingInterval { get; set; }

        public Guid ZaldevanMonthlySubscriptionProductId { get; set; }

        public Guid ZaldevanYearlySubscriptionProductId { get; set; }

        public StripePlanModel YearlyPlan { get; set; }

        public StripePlanModel MonthlyPlan { get; set; }

        public string AnnualSavingsMessage { get; set; }
    }
}
