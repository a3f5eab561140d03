/*
 * Subscription records and summaries: a purchase request with dates and processor ids, a stored
 * user subscription, a per-source summary of which subscriptions a web user has, and Stripe
 * details that derive an active flag from the status text.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class SubscriptionPurchaseModel
    {
        public DateTimeOffset? StartDate { get; set; }
        public DateTimeOffset? EndDate { get; set; }
        public Guid SubscriptionProductId { get; set; }
        public string ProcessorSubscriptionId { get; set; }
        public string ProcessorToken { get; set; }
    }

    public class UserSubscriptionModel
    {
        public Guid SubscriptionId { get; set; }
        public string UserId { get; set; }
        public string SubscriptionProductName { get; set; }
        public string PaymentProcessorName { get; set; }
        public string ProcessorSubscriptionId { get; set; }
        public string ProcessorToken { get; set; }
        public DateTimeOffset? EndDate { get; set; }
        public DateTimeOffset? StartDate { get; set; }
    }

    public class WebUserSubscriptionSummary 
    {
        /// <summary>
        /// All four flags default to false, so new WebUserSubscriptionSummary() means none;
        /// StripeDetails stays null until set.
        /// </summary>
        public WebUserSubscriptionSummary(bool zaldevan = false, bool apple = false, bool google = false, bool stripe = false) 
        {
            this.HasZaldevanSubscription = zaldevan;
            this.HasAppleSubscription = apple;
            this.HasGoogleSubscription = google;
            this.HasStripeSubscription = stripe;
        }
        public bool HasAppleSubscription { get; set; }
        public bool HasGoogleSubscription { get; set; }
        public bool HasStripeSubscription { get; set; }
        public bool HasZaldevanSubscription { get; set; }
        public StripeSubscriptionDetails StripeDetails { get; set; }
    }

    public class StripeSubscriptionDetails
    {
        public Guid ZaldevanSubscriptionId { get; set; }
        public DateTimeOffset? StartDate { get; set; }
        public DateTimeOffset? EndDate { get; set; }
        public string Status { get; set; } 
        /// <summary>
        /// Active when Status equals active or trialing ignoring case, so Trialing gives true and
        /// past_due gives false; a null Status gives false because string.Equals against null
        /// returns false.
        /// </summary>
        public bool IsActive => string.Equals(Status, "active", StringComparison.OrdinalIgnoreCase) || string.Equals(Status, "trialing", StringComparison.OrdinalIgnoreCase);

        public string CardCustomerName { get; set; }
        public string SubscriptionName { get; set; }
        /// <summary>
        /// Card fields, the expiry month and year included, are strings.
        /// </summary>
        public string CardLast4 { get; set; }    
        public string CardExpMonth { get; set; }
        public string CardExpYear { get; set; }
    }
}
