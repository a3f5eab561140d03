/*
 * Lookup row pairing a trip event type id with its description.
 */
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class TripEventTypeModel
    {
        [Key]
        public long TripEventTypeId { get; set; }
        [Editable(false)]
        public string Description { get; set; }
    }
}
