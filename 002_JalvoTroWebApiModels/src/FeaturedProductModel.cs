/*
 * Holds display text and three URL strings, for logo image, product image and info page, of one
 * featured product.
 */
using JalvoTro.Shared.Enums;

namespace JalvoTro.Web.Api.Models
{
    public class FeaturedProductModel
    {
       public string Title { get; set; }
       public string Subtitle { get; set; }
       public string ManufacturerLogoImageUrl { get; set; }
       public string ProductImageUrl { get; set; }
       public string ProductInfoUrl { get; set; }
    }
}
