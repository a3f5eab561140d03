/*
 * Links a trip to one weather snapshot taken at TimeStamp. The readings live in the nested
 * WeatherConditionModel, which carries its own TripId and Timestamp as well.
 */
using JalvoTro.Web.Api.Models.WeatherConditions;
using System;
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class TripConditionModel
    {
        [Key]
        public long ID { get; set; }
        [Editable(false)]
        public string SyncID { get; set; }
        [Editable(false)]
        public long TripID { get; set; }
        [Editable(false)]
        public DateTimeOffset TimeStamp { get; set; }
        [Editable(false)]
        public WeatherConditionModel WeatherCondition { get; set; }
    }
}
