using System;
using PelraRio.Common.Attributes;

namespace PelraRio.Common.Models.Enums
{
    /// <summary>
    /// Identifiers for subscription types.  Configured in the DatabaseConfiguration/GeotrackingConfiguration.cs in the
    /// Android and iOS project files. Assumes only one level of subscription per type at a time
    /// </summary>
    [Flags]
    public enum MapSubscription
    {
        /// <summary>
        /// Level flags are 1, 2, 4 and 16. Example: Elite|Monthly = 65. 65 &amp; LevelMask = 1
        /// (Elite) and 65 &amp; PeriodMask = 64 (Monthly).
        /// </summary>
        None = 0,
        [Subscription(2, 20, MonthlySubscriptionProductId = "mappacks.elite.monthly", AnnualSubscriptionProductId = "mappacks.elite.yearly")]
        Elite = 1,
        [Subscription(4, 36, MonthlySubscriptionProductId = "mappacks.salt.monthly", AnnualSubscriptionProductId = "mappacks.salt.yearly")]
        [Obsolete("We are no longer selling Saltwater subscriptions")]
        Saltwater = 2,
        [Subscription(4, 36, MonthlySubscriptionProductId = "mappacks.fresh.monthly", AnnualSubscriptionProductId = "mappacks.fresh.yearly")]
        [Obsolete("We are no longer selling Freshwater subscriptions")]
        Freshwater = 4,
        [Subscription(3, 30, AnnualSubscriptionProductId = "mappacks.pro.yearly")]
        ZaldevanPro = 16,
        /// <summary>
        /// Any is 1|2|4|16 = 23. A new level needs its bit added to both Any and LevelMask.
        /// </summary>
        Any = 23, // This is Level mask, and ignores other non-level flags

        // Don't add more levels above LevelMask!
        LevelMask = 23, //Advanced uncached setting with a mask for Level => 00010111

        /// <summary>
        /// The value 8 lies between level bits but outside LevelMask, so masking for the level
        /// drops Trial.
        /// </summary>
        Trial = 8, //Trial in future used to say if user is currently in trial period

        // Billing periods
        Monthly = 64,
        Yearly = 128,
        PeriodMask = 192, //Advanced uncached setting with a mask for Period => 11000000
    }
}
