/*
 * Trip type id and name pair, with no key or editability attributes.
 */
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class TripTypeModel
    {
        public int TripTypeId { get; set; }
        public string TripTypeName { get; set; }
    }
}
