/*
 * Holds an image type string and its image data as text.
 */
namespace JalvoTro.Web.Api.Models
{
    public class ImageApiBase64Model
    {
        public string ImageType { get; set; }
        public string ImageData { get; set; }
    }
}
