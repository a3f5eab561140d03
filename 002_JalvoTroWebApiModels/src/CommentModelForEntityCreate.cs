/*
 * Carries only the comment text, which is required and capped at 512 characters, with the same
 * coded messages as CommentModelForCreate.
 */
namespace JalvoTro.Web.Api.Models
{
    public class CommentModelForEntityCreate
    {
        [System.ComponentModel.DataAnnotations.Required(ErrorMessage = "000.001|Value is required.")]
        [System.ComponentModel.DataAnnotations.MaxLength(512, ErrorMessage = "000.005|The value is too long for this field")]
        public string Content { get; set; }
     
    }
}
