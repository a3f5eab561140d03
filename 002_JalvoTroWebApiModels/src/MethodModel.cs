/*
 * Lookup row pairing a method id with its name; the name is marked read-only.
 */
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class MethodModel
    {
        [Key]
        public long MethodId { get; set; }
        [Editable(false)]
        public string MethodName { get; set; }
    }
}
