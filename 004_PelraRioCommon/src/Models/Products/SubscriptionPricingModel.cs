/*
 * Holds the monthly and annual subscription prices and works out how much the annual plan saves
 * over twelve monthly payments.
 */
using System;

namespace PelraRio.Common.Models.Products
{
    public class SubscriptionPricingModel
    {
        public decimal PricePerMonthMonthlySubscription { get; private set; }
        public decimal PricePerYearAnnualSubscription { get; private set; }
        public decimal SavingsPerYearOnAnnualSubscription { get; private set; }

        public SubscriptionPricingModel(decimal pricePerMonthMonthlySubscription, decimal pricePerYearAnnualSubscription)
        {
            PricePerMonthMonthlySubscription = pricePerMonthMonthlySubscription;
            PricePerYearAnnualSubscription = pricePerYearAnnualSubscription;
            SavingsPerYearOnAnnualSubscription = (PricePerMonthMonthlySubscription * 12) - PricePerYearAnnualSubscription;
            // Truncates toward zero at three decimals: 4.9999 monthly and 50 yearly give 9.9988,
            // which is stored as 9.998, and a negative saving stays negative.
            SavingsPerYearOnAnnualSubscription = Math.Truncate(1000 * SavingsPerYearOnAnnualSubscription) / 1000;
        }
    }
}
