/*
 * An uploaded file's name with its bytes carried as an encoded string.
 */
namespace JalvoTro.Web.Api.Models.Media
{
    public class UserMediaUploadModel
    {
        public string Filename { get; set; }

        public string FileBytesEncoded { get; set; }
    }
}
