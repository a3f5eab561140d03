/*
 * A named pin on a trip with its type and time. Coordinates come from LocatableModelBase, and
 * Timestamp is virtual so a subclass can override it.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class TripPinModel : LocatableModelBase
    {
        [Key]
        public long Id { get; set; }
        [Editable(false)]
        public virtual DateTimeOffset Timestamp { get; set; }
        [Editable(false)]
        public long PinType { get; set; }
        [Editable(false)]
        public string Name { get; set; }
    }
}
