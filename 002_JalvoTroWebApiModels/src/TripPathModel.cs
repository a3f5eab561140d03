/*
 * A recorded point on a trip's path, returned with coordinates inherited from LocatableModelBase,
 * together with a create model that takes raw values.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class TripPathModel : LocatableModelBase
    {
        [Key]
        public long TripPathId { get; set; }
        [Editable(false)]
        public long TripId { get; set; }
        [Editable(false)]
        public DateTimeOffset Timestamp { get; set; }
        [Editable(false)]
        public long PointType { get; set; }
        public bool? CompletePath { get; set; }
    }

    public class TripPathModelForCreate
    {
        /// <summary>
        /// Here the coordinates are non-nullable decimals and PointType is an int, whereas the read
        /// model uses long; an int widens to long without a cast.
        /// </summary>
        public long Id { get; set; }
        public long TripId { get; set; }
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
        public DateTimeOffset Timestamp { get; set; }
        public int PointType { get; set; }
    }
}
