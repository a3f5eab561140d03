/*
 * Records a fishing method used on a trip. The read model returns the full MethodModel, while the
 * create model takes only ids.
 */
using System;
using System.ComponentModel.DataAnnotations;
using JalvoTro.Web.Api.Models.WeatherConditions;

namespace JalvoTro.Web.Api.Models
{
    public class TripMethodModel
    {
        [Key]
        public virtual long Id { get; set; }
        /// <summary>
        /// Members marked Obsolete still compile, but every use produces a compiler warning.
        /// </summary>
        [Editable(false)]
        [Obsolete]
        public virtual string SyncID { get; set; }
        [Editable(false)]
        public virtual long TripId { get; set; }
        [Editable(false)]
        [Obsolete]
        public virtual DateTimeOffset Timestamp { get; set; }
        [Editable(false)]
        public virtual MethodModel Method { get; set; }
    }

    /// <summary>
    /// In this create model, TripId and MethodId are the only members not marked Obsolete.
    /// </summary>
    public class TripMethodModelForCreate
    {
        [Obsolete]
        public long Id { get; set; }
        public long TripId { get; set; }
        public long MethodId { get; set; }
        [Obsolete]
        public DateTimeOffset Timestamp { get; set; }
    }
}
