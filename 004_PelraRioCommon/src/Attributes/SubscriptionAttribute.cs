/*
 * Gives an enum field its monthly and yearly prices plus store product ids; GetProductId picks one
 * of these ids according to the billing period.
 */
using PelraRio.Common.Models.Products;
using System;

namespace PelraRio.Common.Attributes
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class SubscriptionAttribute : Attribute
    {
        public SubscriptionPricingModel PricingModel { get; private set; }
        public string MonthlySubscriptionProductId { get; set; }
        public string AnnualSubscriptionProductId { get; set; }

        public SubscriptionAttribute(int pricePerMonthMonthlySubscription, int pricePerYearAnnualSubscription)
        {
            // Whole prices are cut by one cent, so arguments 5 and 50 become 4.99 and 49.99.
            var monthlyPrice = new decimal(pricePerMonthMonthlySubscription) - new decimal(.01);
            var yearlyPrice = new decimal(pricePerYearAnnualSubscription) - new decimal(.01);
            PricingModel = new SubscriptionPricingModel(monthlyPrice, yearlyPrice);
        }
    }
}
