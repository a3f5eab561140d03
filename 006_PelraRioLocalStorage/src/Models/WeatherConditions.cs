/*
 * Water and weather readings for one trip at a given time, synced both ways. With no Table
 * attribute, sqlite-net names the table after the class.
 */
using SQLite;

namespace PelraRio.LocalStorage.Models
{
    public class WeatherConditions : BaseSupportsFullSync<long>
    {
        /// <summary>
        /// Each reading is nullable, so an unrecorded value stays empty rather than reading as
        /// zero.
        /// </summary>
        public decimal? WaterTemp { get; set; }

        public decimal? WaterFlow { get; set; }

        public decimal? WaterGauge { get; set; }

        public decimal? WaterLevel { get; set; }

        public decimal? WaterDepth { get; set; }

        public decimal? AirTemp { get; set; }

        public string Clarity { get; set; }

        public decimal? AirPressure { get; set; }
        public int? AirPressureTrend { get; set; }
        public int? Moon { get; set; }
        public decimal? Wind { get; set; }
        public string WindDirection { get; set; }

        public string SiteName { get; set; }
        /// <summary>
        /// Not nullable, unlike Waypoint.TripId, so a row never given a trip stores 0.
        /// </summary>
        public int TripId { get; set; }

        public long Timestamp { get; set; }

        public string TimestampDto { get; set; }
        public override string ToString()
        {
            // Prints only air temperature and update text.
            return $"Weather, Air Temp: {AirTemp}, Updated: {LastUpdatedDto}";
        }
    }
}
