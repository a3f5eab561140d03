/*
 * A SKU identified by string id with a decimal price.
 */
namespace JalvoTro.Web.Api.Models.InAppPurchases
{
    public class StripeSkuModel
    {
        public string Id { get; set; }

        public decimal Price { get; set; }
    }
}
