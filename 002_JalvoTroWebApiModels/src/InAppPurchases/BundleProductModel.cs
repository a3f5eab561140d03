/*
 * A bundle product: its own product id, an optional linked subscription product id, a SKU, a plan
 * and a coupon to apply to that plan.
 */
using System;

namespace JalvoTro.Web.Api.Models.InAppPurchases
{
    public class BundleProductModel : BaseProductModel
    {
        public Guid ZaldevanBundleProductId { get; set; }

        public Guid? ZaldevanSubscriptionProductId { get; set; }

        public StripeSkuModel StripeProductSku { get; set; }

        public StripePlanModel StripeBundlePlan { get; set; }

        public StripeCouponModel StripeCouponToApplyToPlan { get; set; }
    }
}
