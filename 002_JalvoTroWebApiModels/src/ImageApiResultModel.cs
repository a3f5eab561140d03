/*
 * Pairs an image type string with a ByteArrayContent, an HttpContent holding the raw bytes ready
 * to send.
 */
using System.Net.Http;

namespace JalvoTro.Web.Api.Models
{
    public class ImageApiResultModel
    {
        public string ImageType { get; set; }
        public ByteArrayContent ImageContent { get; set; }
    }
}
