/*
 * Name, caption and description text shared by the purchasable product models.
 */
namespace JalvoTro.Web.Api.Models.InAppPurchases
{
    public class BaseProductModel
    {
        public string ProductName { get; set; }

        public string ProductCaption { get; set; }

        public string ProductDescription { get; set; }
    }
}
