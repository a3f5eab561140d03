/*
 * Plain container pairing a user id with image type and image data strings.
 */
namespace JalvoTro.Shared.Dtos
{
    public class UploadImageDto
    {
        public string UserId { get; set; }
        public string ImageType { get; set; }
        public string ImageData { get; set; }
    }
}
