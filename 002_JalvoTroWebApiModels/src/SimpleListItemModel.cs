/*
 * General-purpose id and read-only text pair for simple lookup lists.
 */
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class SimpleListItemModel
    {
        [Key]
        public long Id { get; set; }
        [Editable(false)]
        public string Value { get; set; }
    }
}
