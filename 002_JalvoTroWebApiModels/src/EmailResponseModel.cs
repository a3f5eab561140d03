/*
 * Reports an email outcome as a single boolean, false until set.
 */
namespace JalvoTro.Web.Api.Models
{
    public class EmailResponseModel
    {
        public bool isSucessful { get; set; }
    }
}
