/*
 * Links a photo string to a user id, keyed by an int Id.
 */
namespace JalvoTro.Web.Api.Models
{
    public class ImageModel
    {
        public int Id { get; set; }
        public string UserId { get; set; }
        public string Photo { get; set; }
    }
}
