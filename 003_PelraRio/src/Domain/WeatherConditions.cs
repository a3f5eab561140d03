/*
 * Holds weather and water readings taken for a site at a given time, plus an optional server id.
 */
using System;

namespace PelraRio.Domain
{
    public class WeatherConditions : DomainBase
    {
        public WeatherConditions()
        {
        }

        /// <summary>
        /// The readings are nullable, so a value that was not taken stays null rather than reading
        /// as zero.
        /// </summary>
        public decimal? WaterTemp { get; set; }
        public decimal? WaterFlow { get; set; }
        public decimal? WaterGauge { get; set; }
        public decimal? WaterLevel { get; set; }
        public decimal? WaterDepth { get; set; }
        public decimal? AirTemp { get; set; }
        public string Clarity { get; set; }
        public string Icon { get; set; }
        public decimal? AirPressure { get; set; }
        public int? AirPressureTrend { get; set; }
        public int? Moon { get; set; }
        public decimal? Wind { get; set; }
        public string WindDirection { get; set; }
        public string SiteName { get; set; }
        public long? ServerId { get; set; }
        public DateTimeOffset Timestamp { get; set; }
    }
}
