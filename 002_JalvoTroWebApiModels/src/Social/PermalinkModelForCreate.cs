/*
 * Requests a permalink for a shared entity, identified by page type and numeric id; both are
 * marked required and not editable.
 */
using JalvoTro.Shared.Enums;
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models.Social
{
    public class PermalinkModelForCreate
    {
        [Required(ErrorMessage = "000.001|Value is required.")]
        [Editable(false)]
        public SharedPageTypeModel SharedPageType { get; set; }

        [Required(ErrorMessage = "000.001|Value is required.")]
        [Editable(false)]
        public long SharedEntityId { get; set; }
    }
}
