/*
 * Stored weather and water readings for a trip or site. Everything is nullable except Timestamp,
 * and the class derives from BaseModelSupportsSync with a long type argument.
 */
using System;
using System.ComponentModel.DataAnnotations;
using JalvoTro.Shared.Enums;

namespace JalvoTro.Web.Api.Models.WeatherConditions
{
    public class WeatherConditionModel : BaseModelSupportsSync<long>
    {
        public decimal? WaterTemp { get; set; }
        public decimal? WaterFlow { get; set; }
        public decimal? WaterGauge { get; set; }
        public decimal? WaterDepth { get; set; }
        public decimal? AirTemp { get; set; }
        public string Clarity { get; set; }
        public string Icon { get; set; }
        public decimal? AirPressure { get; set; }
        /// <summary>
        /// Pressure trend is a plain nullable int here, while DataPoint uses the
        /// BarometricPressureTrend enum.
        /// </summary>
        public int? AirPressureTrend { get; set; }
        public MoonPhase? Moon { get; set; }
        public decimal? Wind { get; set; }
        public string WindDirection { get; set; }
        public string SiteID { get; set; }
        public DateTimeOffset Timestamp { get; set; }
        public long? TripId { get; set; }
    }
}
