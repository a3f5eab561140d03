/*
 * Expert type lookup: a keyed Id limited to 1 through 5 by Range, and an editable type name.
 */
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class ExpertTypeModel
    {
        [Key]
        [Editable(false)]
        [Range(1, 5)]
        public int Id { get; set; }
        [Editable(true)]
        public string Type { get; set; }
    }
}
