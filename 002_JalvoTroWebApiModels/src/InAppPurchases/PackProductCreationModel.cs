/*
 * Input for creating a pack product: the same text fields as BaseProductModel, without inheriting
 * from it, plus a product code, price and pack id.
 */
using System;

namespace JalvoTro.Web.Api.Models.InAppPurchases
{
    public class PackProductCreationModel
    {
        public string ProductName { get; set; }

        public string ProductCaption { get; set; }

        public string ProductDescription { get; set; }

        public string ProductCode { get; set; }

        public decimal Price { get; set; }

        public Guid PackId { get; set; }
    }
}
