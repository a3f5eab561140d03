/*
 * A coupon reference by string id with a display name.
 */
namespace JalvoTro.Web.Api.Models.InAppPurchases
{
    public class StripeCouponModel
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }
}
