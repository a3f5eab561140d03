/*
 * A purchasable pack: the pack id, its product id and SKU, with the shared product text.
 */
using System;

namespace JalvoTro.Web.Api.Models.InAppPurchases
{
    public class PackProductModel : BaseProductModel
    {
        public Guid PackId { get; set; }

        public Guid ZaldevanPackProductId { get; set; }

        public StripeSkuModel StripeProductSku { get; set; }
    }
}
